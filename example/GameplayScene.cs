// The gameplay scene as its Unity scene would hold it: every object that the scripts find or are handed,
// with blank placeholders for art.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the gameplay scene in one call. Several scripts and the host later find these objects by
/// name or by child index, so renaming them or changing the order they are made in changes what
/// those lookups return.
/// </summary>
public static class GameplayScene {

	public const string Name = "GamePlay";

	/// <summary>
	/// isReverseLevel moves the level end to negative z and is copied into LevelEnabler, which
	/// turns it into the train's direction.
	/// </summary>
	public static void Build(bool isReverseLevel)
	{
		GameObject gamePlayUI = Screen ("GamePlayUICanvas");
		Make<Slider> ("Accelerometer", gamePlayUI.transform);
		Make<Slider> ("DirectionChangeSlider", gamePlayUI.transform);

		GameObject hud = Screen ("HUD-Display");
		Make<Text> ("SpeedText", hud.transform);
		Make<Text> ("MaxSpeedText", hud.transform).text = "60";
		Make<Text> ("XPGained", hud.transform);
		// The timer script sits on the same object as the Text it rewrites.
		Make<Text> ("Timer", hud.transform).gameObject.AddComponent<GameTimerHandler> ();
		// The bar compares the engine's distance to LevelEnd with the distance from LevelStart to
		// LevelEnd. With the end at z 700 and the engine at z 350 it reads 1 - 350/700 = 0.5.
		PointerHandler progress = Make<Slider> ("Progress", hud.transform).gameObject.AddComponent<PointerHandler> ();
		progress._LevelStart = Make ("LevelStart").transform;
		progress._LevelEnd = Make ("LevelEnd", null, 0, isReverseLevel ? -700 : 700).transform;
		GameObject warning = Make ("WarningText", hud.transform);
		warning.AddComponent<RectTransform> ();
		warning.AddComponent<Text> ();

		GameObject tutorialUI = Screen ("TutorialUICanvas", "InsOkButton", "Halt");
		// Each panel is named after an e_INSTRUCTION_STATE value, because InstructionHandler shows
		// the panel whose name equals the current state's name.
		string[] steps = { "CameraButton", "TimeForLevels", "SpeedLimit", "Speed", "XpPoints", "Accelration", "Break", "Horn", "ChangeDirection_Left", "ChangeDirection_Right" };
		tutorialUI.AddComponent<InstructionHandler> ()._InstructionPanels = steps.Select (step => Make (step, tutorialUI.transform)).ToArray ();

		GameObject catchUI = Screen ("Catch-LeaveTrain", "DoorOpen", "DoorClose");
		CatchTrainHandler doorButtons = catchUI.AddComponent<CatchTrainHandler> ();
		// Screen adds buttons as children in argument order, so child 0 is DoorOpen and child 1 is
		// DoorClose, which matches btnDoor's open and close slots.
		doorButtons.btnDoor = new[] { catchUI.transform.GetChild (0).gameObject, catchUI.transform.GetChild (1).gameObject };
		doorButtons.btnDoor [0].AddComponent<AudioSource> ();
		doorButtons.btnDoor [1].AddComponent<AudioSource> ();
		doorButtons.btnDoor [1].SetActive (false);

		Transform complete = PopUp ("LevelComplete", "NextLevel", "Retry", "Home", "Share", "MoreGames", "BTN_FACEBOOK", "BTN_YOUTUBE", "BTN_RATEUS", "BTN_VIDEOWATCH", "NoAds").transform;
		// The texts are added after the buttons, so the ten buttons keep child indices 0 to 9.
		foreach (string text in new[] { "LC_XP1", "LC_XP2", "LC_XP3", "LC_XPEarned", "LC_RewardEarned", "LC_LevleNo" })
			Make<Text> (text, complete);
		Transform failed = PopUp ("LevelFailed", "Retry", "Home", "MoreGames", "BTN_WATCH_UNLOCK").transform;
		foreach (string text in new[] { "LF_Coins", "LF_Distance", "LF_TotalCoins" })
			Make<Text> (text, failed);
		// Child 3 is BTN_WATCH_UNLOCK: Retry is 0, Home 1 and MoreGames 2, and the texts come
		// after the buttons.
		Button watchVideo = failed.GetChild (3).GetComponent<Button> ();
		Make<Text> ("WatchText", watchVideo.transform);
		// SoundIcon sits inside the pause pop-up; the host finds it by name to report its sprite.
		Make<Image> ("SoundIcon", PopUp ("PausePopUp", "Resume", "Retry", "Home", "Sound", "MoreGames").transform);
		PopUp ("ExitCanvas", "CloseExit", "ShowFailRef", "OnPlayOnClick");
		Make<Text> ("RateText", PopUp ("RateCanvas", "Rate", "Cancel", "Later").transform);
		PopUp ("ShareCanvas", "Share", "Cancel", "UnityBackButton");
		GameObject tutorialComplete = PopUp ("TutorialComplete", "ContinueLevelAfterTutorial");
		tutorialComplete.SetActive (false);
		GameObject revive = Screen ("Revive", "BtnRevive", "BtnClose");
		revive.SetActive (false);

		LevelData levelData = Make<LevelData> ("LevelData");
		levelData._levelInfo = new[] { new LevelInfo { _LevelNo = 1, _LevelSec = 120, _LevelStop = 2 } };
		levelData.mi_XPRequired1 = 50;
		levelData.mi_XPRequired2 = 100;
		levelData.mi_XPRequired3 = 200;
		levelData.mi_CoinReward1 = 100;
		levelData.mi_CoinReward2 = 200;
		levelData.mi_CoinReward3 = 300;

		SoundController sound = Make<SoundController> ("SoundController");
		// Each sound is its own child object. Before each command the host stops every source
		// except the first four, which it treats as loops.
		sound._TrainCrowd = Make<AudioSource> ("TrainCrowd", sound.transform);
		sound._TrainIdle = Make<AudioSource> ("TrainIdle", sound.transform);
		sound._TrainSlow = Make<AudioSource> ("TrainSlow", sound.transform);
		sound._TrainFast = Make<AudioSource> ("TrainFast", sound.transform);
		sound._ButtonClick = Make<AudioSource> ("ButtonClick", sound.transform);
		sound._LevelComplete = Make<AudioSource> ("LevelCompleteSound", sound.transform);
		sound._LevelFailed = Make<AudioSource> ("LevelFailedSound", sound.transform);

		Make<GameManager> ("GameManager");
		Make<LevelEnabler> ("LevelEnabler")._IsReverseLevel = isReverseLevel;
		Make ("Snow");
		Make ("Rain_Drop");
		// The obstacle is placed on the track at z 500 and tagged so that TrainCollisionHandler
		// reacts to it.
		Make<Collider> ("Obstacle", null, 0, 500).gameObject.tag = "Obstacle";
		Make ("StaticCamera", null, 10, 250);

		TrainMovementScript train = Make<TrainMovementScript> ("Train");
		Transform engine = Make ("Engine", train.transform).transform;
		// The engine is the object that moves and collides. Door points, view targets and exits
		// are its children, so they travel with it.
		train.Engine = engine.gameObject;
		engine.gameObject.AddComponent<Collider> ();
		// The blast template waits far behind at z -1000; TrainCollisionHandler copies it to the
		// engine's position.
		engine.gameObject.AddComponent<TrainCollisionHandler> ()._BlastPrefab = Make ("Blast", null, 0, -1000);
		// The compartment pivot starts 12 units behind the engine and is moved by the same step
		// each frame.
		train.compartments = new[] { new Compartment { pivot = Make ("Compartment", train.transform, 0, -12).transform } };
		train._LeftSideDoorPoints = new GameObject[3];
		train._RightSideDoorPoints = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// Each side gets three door points, at x -2 and x 2, spaced 6 apart along z: 0, -6 and
			// -12.
			train._LeftSideDoorPoints [i] = Make ("LeftDoorPoint", engine, -2, -6 * i);
			train._RightSideDoorPoints [i] = Make ("RightDoorPoint", engine, 2, -6 * i);
		}
		// An active door object means the doors are closed: OpenDoor hides them and CloseDoor
		// shows them.
		train._Doors = new[] { Make ("Doors", engine) };
		train._HeadLights = new[] { Make ("HeadLights", engine) };
		train._HeadLights [0].SetActive (false);

		CameraSmoothFollowWithRotation camera = Make<CameraSmoothFollowWithRotation> ("Main Camera", null, 0, -80);
		camera._ViewTargets = new Transform[5];
		for (int i = 0; i < 5; i++)
			camera._ViewTargets [i] = Make (((e_CAMERA_MODE)i).ToString (), engine, 4 * i, -10).transform;

		LevelManager level = Make<LevelManager> ("LevelManager");
		level._characterInStation = new StationCharacter[3];
		for (int i = 0; i < 3; i++) {
			// Three passengers wait on the left, each with a two-point path from x -6 to x -7.
			GameObject passenger = Passenger (null, -6, -6 * i);
			passenger.AddComponent<hoMove> ().waypoints = new[] { Make ("Waypoint", null, -6, -6 * i).transform, Make ("Waypoint", null, -7, -6 * i).transform };
			level._characterInStation [i] = new StationCharacter { _Character = passenger, isStationObjectOnLeftSide = true };
		}
		level._stationCharacterInfo = new[] { Station (300), Station (600) };
		// The leaving passenger is a prefab: it is not in view until the game makes copies of it.
		GameObject prefabs = Make ("Prefabs");
		prefabs.SetActive (false);
		GameObject leaving = Passenger (prefabs.transform, 0, -1000);
		// Both sides share the one prefab and differ only in side and exit point: x -8 on the left
		// and x 8 on the right, both under the engine.
		level._Characters = new[] {
			new LeaveCharacters { _Character = leaving, isLeftSide = true, _EndPoint = Make ("Exit", engine, -8, 0) },
			new LeaveCharacters { _Character = leaving, isLeftSide = false, _EndPoint = Make ("Exit", engine, 8, -6) }
		};
		level._scrTrackChange = new[] { Junction (100), Junction (200) };

		PatternManager patterns = Make<PatternManager> ("PatternManager");
		patterns.Patterns = new PatternInfo[2];
		patterns.skyboxes = new Material[2];
		patterns.lights = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			// Pattern 0 gets its junction at z 20 and its station at z 40; pattern 1 gets them at
			// 1020 and 1040.
			StationCharacterInfo station = Station (1000 * i + 40);
			patterns.Patterns [i] = new PatternInfo { _scrTrackChange = new[] { Junction (1000 * i + 20) }, _stationInfo = station,
				_characterInfo = station._characterInStation, _weatherEffect = Make ("Weather") };
			patterns.skyboxes [i] = new Material { name = "Skybox" + i };
			patterns.lights [i] = Make ("PatternLight" + i);
		}
		// currentPatternId stays at 0, so pattern 0 is current and pattern 1 comes next.
		patterns.nextPatternId = 1;

		GamePlayManager game = Make<GamePlayManager> ("GamePlayManager");
		game._SoundImgs = new[] { new Sprite { name = "SoundOn" }, new Sprite { name = "SoundOff" } };
		game.NewTutorialUI = tutorialComplete;
		game.Revive = revive;
		game._watchVideo = watchVideo;
		// These two colour fields are private, so they are set by reflection; the host reports
		// them as white and red.
		Inspector (game, "_cColorForNormalText", Color.white);
		Inspector (game, "_cColorForWaringText", Color.red);
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0)
	{
		GameObject obj = new GameObject (name);
		// The parent is set before the position, so x and z are relative to the parent, or world
		// coordinates when there is none. The height is always 0.
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3 (x, 0, z);
		return obj;
	}

	static T Make<T>(string name, Transform parent = null, float x = 0, float z = 0) where T : Component, new()
	{
		return Make (name, parent, x, z).AddComponent<T> ();
	}

	// A canvas with its buttons.
	static GameObject Screen(string name, params string[] buttons)
	{
		GameObject screen = Make (name);
		screen.AddComponent<Canvas> ();
		foreach (string button in buttons)
			Make<Button> (button, screen.transform);
		return screen;
	}

	static GameObject PopUp(string name, params string[] buttons)
	{
		GameObject popUp = Screen (name, buttons);
		// ButtonAnims marks the canvas as a pop-up, and the host lists texts only for canvases
		// that carry it.
		popUp.AddComponent<ButtonAnims> ();
		return popUp;
	}

	static GameObject Passenger(Transform parent, float x, float z)
	{
		GameObject passenger = Make ("Passenger", parent, x, z);
		passenger.AddComponent<Animator> ();
		passenger.AddComponent<CharacterAnimSelector> ();
		return passenger;
	}

	static StationCharacterInfo Station(float z)
	{
		GameObject station = Make ("Station", null, 0, z);
		// The station root's collider is its trigger, and its waiting passenger stands at x -6
		// beside it.
		return new StationCharacterInfo {
			_StationTrigger = station.AddComponent<Collider> (),
			_StationStopPoint = Make ("StopPoint", station.transform),
			_StationRoadBlocker = Make ("RoadBlocker", station.transform),
			_characterInStation = new[] { new CharacterInfo { _Character = Passenger (station.transform, -6, 0) } }
		};
	}

	static TrackChangeInfo Junction(float z)
	{
		TrackChanger junction = Make<TrackChanger> ("Junction", null, 0, z);
		// The arrow is made first so that it is child 0, where TrackChanger and the host look for
		// it.
		Make ("Arrow", junction.transform);
		junction._CurrentRail = Make ("Rail", junction.transform);
		junction._OtherRail = Make ("OtherRail", junction.transform);
		junction._OtherRail.SetActive (false);
		return new TrackChangeInfo { trackChanger = junction };
	}

	// Sets a private field that the Inspector would set.
	static void Inspector(object target, string field, object value)
	{
		// If no private instance field has this name, GetField returns null and the call throws.
		target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (target, value);
	}
}
