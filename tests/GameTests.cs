/*
 * Plays whole runs of the game through a Host that takes typed lines such as button clicks, slider
 * values and waits, then checks scene objects, game state, PlayerPrefs and printed service calls.
 * Start, Board and Drive build on each other: first a fresh set of prefs and the intro, then a
 * door open and close that starts the drive. Game and Train are read through Instance on each use,
 * because a Retry reloads the scene and replaces them. Static fields such as AudioListener.volume
 * and the GamePlayManager sound flags keep their values across scene loads and across tests, so
 * some tests set them first.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test plays the example host's scene from typed lines, as a player would.
public class GameTests {

	/// <summary>
	/// Read through Instance on every use rather than stored, since a Retry builds a new
	/// GamePlayManager, as RetryLoadsTheLevelAfresh checks with NotSame.
	/// </summary>
	static GamePlayManager Game
	{
		get { return GamePlayManager.Instance; }
	}

	static TrainMovementScript Train
	{
		get { return TrainMovementScript.Instance; }
	}

	// A new run of the game with 700 coins from earlier runs, at the start station after the camera's
	// intro; the tutorial is done unless the option "tutorial" is given.
	static Host Start(string option = "")
	{
		// Prefs are cleared and set before the Host is made, so the run starts from these two keys
		// alone: tutorial flag 1 (0 with "tutorial") and 700 coins. Later coin checks count from
		// that 700, e.g. 700 + 500 = 1200 in the endless test.
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt ("Player_TutorialDone", option == "tutorial" ? 0 : 1);
		PlayerPrefs.SetInt ("totalCoins", 700);
		Host host = new Host (option);
		host.Do ("wait 3");
		return host;
	}

	/// <summary>
	/// Door open, boarding wait, door close, then a wait:
	/// DoorOpenWalksPassengersToTheNearestDoorAndDoorCloseStartsDriving shows that this sequence
	/// ends in GamePlay with the timer running.
	/// </summary>
	static void Board(Host host)
	{
		Run (host, "OnButtonClick DoorOpen", "wait 3", "OnButtonClick DoorClose", "wait 1.1");
	}

	static Host Drive(string option = "")
	{
		Host host = Start (option);
		Board (host);
		return host;
	}

	static void Run(Host host, params string[] lines)
	{
		foreach (string line in lines)
			host.Do (line);
	}

	/// <summary>
	/// Reads the Canvas component's enabled flag, not the object's active state; GameObject.Find
	/// returns only active objects, so a canvas whose object is inactive makes this throw instead
	/// of returning false.
	/// </summary>
	static bool On(string canvas)
	{
		return GameObject.Find (canvas).GetComponent<Canvas> ().enabled;
	}

	/// <summary>
	/// Allows a distance of under 0.05 between the two points, and prints both on failure.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True (Vector3.Distance (expected, actual) < 0.05f, expected + " != " + actual);
	}

	/// <summary>
	/// Uses new Host directly after DeleteAll instead of Start, so neither coins nor the tutorial
	/// flag are set; the checks before the wait show the state at load: all four canvases off, 2:00
	/// on the timer and the crowd sound playing.
	/// </summary>
	[Fact]
	public void LevelStartHidesTheHudSetsTheTimeAndReachesTheStartStationAfterTheIntro()
	{
		PlayerPrefs.DeleteAll ();
		Host host = new Host ();
		Assert.False (On ("HUD-Display") || On ("Catch-LeaveTrain") || On ("LevelComplete") || On ("PausePopUp"));
		Assert.Equal ("2:00", Host.Text ("Timer"));
		Assert.True (SoundController.Instance._TrainCrowd.isPlaying);
		host.Do ("wait 3");
		Assert.Equal (eGAME_STATE.StartStation, GlobalVariables.mGameState);
		Assert.True (On ("Catch-LeaveTrain"));
	}

	/// <summary>
	/// Passenger 0 must be walking right after DoorOpen, at the first left door point 2.8 s later
	/// and inactive 0.3 s after that; DoorClose then turns the doors back on, starts the timer and
	/// hides the door canvas.
	/// </summary>
	[Fact]
	public void DoorOpenWalksPassengersToTheNearestDoorAndDoorCloseStartsDriving()
	{
		Host host = Start ();
		GameObject passenger = LevelManager.Instance._characterInStation [0]._Character;
		host.Do ("OnButtonClick DoorOpen");
		Assert.False (Train._Doors [0].activeSelf);
		Assert.True (passenger.GetComponent<CharacterAnimSelector> ().walk);
		host.Do ("wait 2.8");
		Near (Train._LeftSideDoorPoints [0].transform.position, passenger.transform.position);
		host.Do ("wait 0.3");
		Assert.False (passenger.activeSelf);
		Assert.True (CatchTrainHandler.Instance.btnDoor [1].activeSelf);
		Run (host, "OnButtonClick DoorClose", "wait 1.1");
		Assert.Equal (eGAME_STATE.GamePlay, GlobalVariables.mGameState);
		Assert.True (GameTimerHandler.Instance.isTimmerUpdate);
		Assert.True (Train._Doors [0].activeSelf);
		Assert.False (On ("Catch-LeaveTrain"));
	}

	/// <summary>
	/// The three static sound flags are cleared first because static fields keep their values from
	/// earlier tests. Full throttle for 2 s gives a speed of 35 to 45 in white; a limit of 30 then
	/// puts that speed over the limit and turns it red, and full brake for 4 s brings it to 0 with
	/// the idle sound.
	/// </summary>
	[Fact]
	public void SliderDrivesTheSpeedWithTheWarningColourOverTheLimitAndEngineSoundsByBand()
	{
		GamePlayManager.goingSlow = GamePlayManager.goingSpeed = GamePlayManager.crowdSnd = false;
		Host host = Drive ();
		Text speed = GameObject.Find ("SpeedText").GetComponent<Text> ();
		Run (host, "Accelerometer 1", "wait 2");
		Assert.InRange (int.Parse (speed.text), 35, 45);
		Assert.Equal (Color.white, speed.color);
		Assert.True (SoundController.Instance._TrainSlow.isPlaying);
		Run (host, "SetSpeedLimit 30", "wait 0.2");
		Assert.Equal ("30", Host.Text ("MaxSpeedText"));
		Assert.Equal (Color.red, speed.color);
		host.Do ("wait 1");
		Assert.True (SoundController.Instance._TrainFast.isPlaying);
		Run (host, "Accelerometer -1", "wait 4");
		Assert.Equal ("0", speed.text);
		Assert.True (SoundController.Instance._TrainIdle.isPlaying);
	}

	/// <summary>
	/// With the "reverse" option the speed text carries an R prefix, a full brake is expected to
	/// move nothing, and throttle moves the engine to negative z.
	/// </summary>
	[Fact]
	public void ReverseLevelShowsRAndTakesNoBrakeAsThrottle()
	{
		Host host = Drive ("reverse");
		Run (host, "Accelerometer -1", "wait 1");
		Assert.Equal ("R0", Host.Text ("SpeedText"));
		Assert.True (LevelEnabler.ReverseDone);
		Run (host, "Accelerometer 1", "wait 1");
		Assert.Equal ("R" + Train.m_fTrainSpeed, Host.Text ("SpeedText"));
		Assert.True (Train.m_fTrainSpeed > 0 && Train.Engine.transform.position.z < 0);
	}

	/// <summary>
	/// Checked numbers: no star after the first 6 s, 20 to 25 XP over the next 5 s at the speed
	/// left by a 1 s burst of throttle, one star 5 s later, and no XP at all over 5 s after 3 s of
	/// full throttle, when by the test's name the speed is past the limit.
	/// </summary>
	[Fact]
	public void XpGrowsOnlyBetweenTenAndTheLimitAndGivesStarsAtTheThresholds()
	{
		Host host = Drive ();
		Run (host, "Accelerometer 1", "wait 1", "Accelerometer 0", "wait 5");
		Assert.Equal (0, Host.Stars);
		int xp = int.Parse (Host.Text ("XPGained"));
		host.Do ("wait 5");
		Assert.InRange (int.Parse (Host.Text ("XPGained")) - xp, 20, 25);
		host.Do ("wait 5");
		Assert.Equal (1, Host.Stars);
		Run (host, "Accelerometer 1", "wait 3");
		xp = int.Parse (Host.Text ("XPGained"));
		host.Do ("wait 5");
		Assert.Equal (xp, int.Parse (Host.Text ("XPGained")));
	}

	[Fact]
	public void HornInItsWindowGives250AndAMissedHornOrBrokenSignalTakes100DownToZero()
	{
		Host host = Drive ();
		// The first Horn comes before any window opens and changes nothing; the second, inside the
		// window opened by OnResetHornBool true, pays 250.
		Run (host, "OnButtonClick Horn", "OnResetHornBool true", "OnButtonClick Horn", "OnResetHornBool false");
		Assert.Equal ("250", Host.Text ("XPGained"));
		Assert.Equal ("250XP", Host.Text ("WarningText"));
		// The "250XP" warning must rise above y 100 within 0.7 s and be empty by 1.5 s.
		host.Do ("wait 0.7");
		Assert.True (GameObject.Find ("WarningText").transform.position.y > 100);
		host.Do ("wait 0.8");
		Assert.Equal ("", Host.Text ("WarningText"));
		// A window opened and closed with no horn takes 100: 250 - 100 = 150. Two broken signals
		// then take 100 each, 150 → 50 → 0, so the XP stops at zero instead of going to -50.
		Run (host, "OnResetHornBool true", "OnResetHornBool false");
		Assert.Equal ("150", Host.Text ("XPGained"));
		Run (host, "OnSignalBroke", "OnSignalBroke");
		Assert.Equal ("0", Host.Text ("XPGained"));
	}

	[Fact]
	public void APendingDirectionAndTheSliderOnItsSideSwitchTheNextJunction()
	{
		Host host = Drive ();
		// Neither the slider move before the Left direction is set, nor the move to the wrong side
		// (0.5), nor the small move (-0.05) may switch the first junction; only -0.5 with Left
		// pending does. That switch hides the junction's first child, clears the pending direction
		// and leaves the second junction on its current rail.
		TrackChanger first = LevelManager.Instance._scrTrackChange [0].trackChanger;
		Run (host, "DirectionChangeSlider -0.5", "DirectionChangeSlider 0", "ResetDirectionChangeValue Left",
			"DirectionChangeSlider 0.5", "DirectionChangeSlider -0.05");
		Assert.True (first._CurrentRail.activeSelf);
		host.Do ("DirectionChangeSlider -0.5");
		Assert.True (first._OtherRail.activeSelf && !first._CurrentRail.activeSelf);
		Assert.False (first.transform.GetChild (0).gameObject.activeSelf);
		Assert.Equal (eDIRECTION_TO_CHANGE.None, Game.mDirectionToChange);
		Assert.True (LevelManager.Instance._scrTrackChange [1].trackChanger._CurrentRail.activeSelf);
	}

	[Fact]
	public void CameraButtonCyclesViewsAndStaticCamerasAndTunnelsTakeTheCamera()
	{
		Host host = Drive ();
		Transform camera = CameraSmoothFollowWithRotation.Instance.transform;
		// After 2 s of driving the camera must sit at the FreeHandView point; each CameraButton
		// press then moves to the next mode.
		host.Do ("wait 2");
		Near (GameObject.Find ("FreeHandView").transform.position, camera.position);
		host.Do ("OnButtonClick CameraButton");
		Assert.Equal (e_CAMERA_MODE.FrontView, GlobalVariables.mCameraMode);
		host.Do ("OnButtonClick CameraButton");
		Assert.Equal (e_CAMERA_MODE.TrainFullView, GlobalVariables.mCameraMode);
		// While a static camera zone is entered, a CameraButton press keeps OnPlaceView and the
		// camera at the StaticCamera point; leaving the zone returns to FreeHandView.
		Run (host, "OnStaticCameraEntry OnPlaceView StaticCamera", "OnButtonClick CameraButton", "wait 1");
		Assert.Equal (e_CAMERA_MODE.OnPlaceView, GlobalVariables.mCameraMode);
		Assert.Equal (GameObject.Find ("StaticCamera").transform.position, camera.position);
		host.Do ("OnStaticCameraExit");
		Assert.Equal (e_CAMERA_MODE.FreeHandView, GlobalVariables.mCameraMode);
		// The weather effect of the first pattern goes off inside a tunnel and back on when the
		// train leaves it.
		GameObject weather = PatternManager.Instance.Patterns [0]._weatherEffect;
		host.Do ("OnTunnelEnterTrain true");
		Assert.False (weather.activeSelf);
		host.Do ("OnTunnelEnterTrain false");
		Assert.True (weather.activeSelf);
	}

	[Fact]
	public void LightButtonTurnsTheHeadLightsOnAndOff()
	{
		Host host = Drive ();
		host.Do ("OnButtonClick Light");
		Assert.True (Train._HeadLights [0].activeSelf);
		host.Do ("OnButtonClick Light");
		Assert.False (Train._HeadLights [0].activeSelf);
	}

	/// <summary>
	/// Time stays frozen while paused: engine position and timer text are unchanged after 2 more
	/// seconds; Resume sets timeScale back to 1 and the throttle slider to 0.
	/// </summary>
	[Fact]
	public void PauseFreezesTimeAndResumeRestoresIt()
	{
		Host host = Drive ();
		Run (host, "Accelerometer 1", "wait 1", "OnButtonClick PauseButton", "wait 1");
		Assert.Equal (eGAME_STATE.Pause, GlobalVariables.mGameState);
		Assert.True (On ("PausePopUp") && !On ("GamePlayUICanvas"));
		Vector3 position = Train.Engine.transform.position;
		string time = Host.Text ("Timer");
		host.Do ("wait 2");
		Assert.Equal (position, Train.Engine.transform.position);
		Assert.Equal (time, Host.Text ("Timer"));
		host.Do ("OnButtonClick Resume");
		Assert.Equal (eGAME_STATE.GamePlay, GlobalVariables.mGameState);
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (0, GameObject.Find ("Accelerometer").GetComponent<Slider> ().value);
		Assert.False (On ("PausePopUp"));
	}

	/// <summary>
	/// AudioListener.volume is static, so the mute outlives the Retry's scene load; the new scene's
	/// icon must still read SoundOff, and a second press after boarding restores volume 1 and
	/// SoundOn.
	/// </summary>
	[Fact]
	public void SoundButtonMutesAndShowsItsIconAcrossARetry()
	{
		Host host = Drive ();
		Run (host, "OnButtonClick PauseButton", "wait 1", "OnButtonClick Sound");
		Assert.Equal (0, AudioListener.volume);
		Assert.Equal ("SoundOff", GameObject.Find ("SoundIcon").GetComponent<Image> ().sprite.name);
		Run (host, "OnButtonClick Retry", "wait 1");
		Assert.Equal ("SoundOff", GameObject.Find ("SoundIcon").GetComponent<Image> ().sprite.name);
		Board (host);
		Run (host, "OnButtonClick PauseButton", "wait 1", "OnButtonClick Sound");
		Assert.Equal (1, AudioListener.volume);
		Assert.Equal ("SoundOn", GameObject.Find ("SoundIcon").GetComponent<Image> ().sprite.name);
	}

	[Fact]
	public void RetryLoadsTheLevelAfresh()
	{
		Host host = Drive ();
		GamePlayManager played = Game;
		// XP is earned and a station stop is made before the Retry, so the checks below show that
		// the reloaded scene starts with an empty XP text and its LevelData back at 2 stops.
		Run (host, "OnResetHornBool true", "OnButtonClick Horn", "OnStationStopLevelBase", "wait 3.1", "OnButtonClick PauseButton", "wait 1",
			"OnButtonClick Retry");
		Assert.NotSame (played, Game);
		Assert.Equal (1, Time.timeScale);
		Assert.Equal ("", Host.Text ("XPGained"));
		Assert.Equal (2, GameObject.Find ("LevelData").GetComponent<LevelData> ()._levelInfo [0]._LevelStop);
		host.Do ("wait 3.1");
		Assert.True (On ("Catch-LeaveTrain"));
	}

	/// <summary>
	/// The timer starts at the end of Drive, so 118 s leaves it running and 120.5 s passes the
	/// 2:00; the revive then gives 1:00, half the level's time.
	/// </summary>
	[Fact]
	public void TimeUpFailsTheLevelAndARevivedTimeUpGivesHalfTheTime()
	{
		Host host = Drive ();
		host.Do ("wait 118");
		Assert.Equal (eGAME_STATE.GamePlay, GlobalVariables.mGameState);
		host.Do ("wait 2.5");
		Assert.Equal ("0:00", Host.Text ("Timer"));
		Assert.Equal (eGAME_STATE.LevelFailed, GlobalVariables.mGameState);
		Assert.True (Game.Revive.activeSelf);
		host.Do ("BtnRevive");
		Assert.Equal ("1:00", Host.Text ("Timer"));
		Assert.Equal (eGAME_STATE.GamePlay, GlobalVariables.mGameState);
		Assert.False (Game.Revive.activeSelf);
	}

	[Fact]
	public void CrashFailsTheLevelAndReviveSetsTheTrainBackThreeSamplesOnlyOnce()
	{
		Host host = Drive ();
		Run (host, "Accelerometer 1", "wait 3", "crash");
		float crashPoint = Train.Engine.transform.localPosition.z;
		Assert.Equal (eGAME_STATE.LevelFailed, GlobalVariables.mGameState);
		Assert.Equal (e_CAMERA_MODE.CrashView, GlobalVariables.mCameraMode);
		GameObject blast = Train.Engine.GetComponent<TrainCollisionHandler> ().particleBlast;
		// The blast object exists after the crash; Assert.False on it after the revive relies on a
		// destroyed object counting as false.
		Assert.True (blast);
		host.Do ("wait 0.6");
		Assert.Equal (0, Train.m_fTrainSpeed);
		Assert.True (Game.Revive.activeSelf);
		// The revive must put the engine back to its third-last recorded position and the first
		// compartment's pivot to its own third-last sample, more than 1 unit behind the crash
		// point. A second crash then shows the failed screen with no revive offer.
		Vector3 back = Train.EnginePosition [Train.EnginePosition.Count - 3];
		Vector3 compartmentBack = Train.compartments [0].positions [Train.compartments [0].positions.Count - 3];
		host.Do ("BtnRevive");
		Assert.False (blast);
		Assert.Equal (eGAME_STATE.GamePlay, GlobalVariables.mGameState);
		Assert.True (Train.Engine.transform.localPosition.z < crashPoint - 1);
		Near (back, Train.Engine.transform.localPosition);
		Near (compartmentBack, Train.compartments [0].pivot.localPosition);
		Run (host, "Accelerometer 1", "wait 1");
		Assert.True (Train.m_fTrainSpeed > 0);
		Run (host, "crash", "wait 0.6");
		Assert.False (Game.Revive.activeSelf);
		Assert.True (On ("LevelFailed"));
	}

	[Fact]
	public void FailedScreenAfterARefusedReviveShowsItsCountersAndTheWatchToUnlockText()
	{
		Host host = Drive ();
		// The watch text expected below comes from this stored value; LF_Coins is 0 and
		// LF_TotalCoins stays 700 because the run earns no coins, and the distance text is the XP
		// text with "Km" added.
		PlayerPrefs.SetString (GlobalVariables.VideoToUnlock, "2333");
		Run (host, "Accelerometer 1", "wait 3", "crash", "wait 0.6", "BtnClose", "wait 2.5");
		Assert.False (Game.Revive.activeSelf);
		Assert.True (On ("LevelFailed") && !On ("HUD-Display"));
		Assert.Equal ("0", Host.Text ("LF_Coins"));
		Assert.Equal (Host.Text ("XPGained") + "Km", Host.Text ("LF_Distance"));
		Assert.Equal ("700", Host.Text ("LF_TotalCoins"));
		Assert.Equal ("Watch 2 videos to unlock", Host.Text ("WatchText"));
		host.Do ("OnButtonClick Home");
		Assert.Equal ("MenuScene", GlobalVariables.sSceneToBeLoaded);
	}

	[Fact]
	public void StationStopWithStopsLeftGoesOnAndTheLastStopCompletesTheLevel()
	{
		Host host = Drive ();
		// With stops left, a station stop gives MiddleStation and the station view with the timer
		// stopped; after 3.1 s the leaving passenger is at the end point and driving resumes with
		// the stop point hidden. The second stop completes the level.
		host.Do ("OnStationStopLevelBase");
		Assert.Equal (eGAME_STATE.MiddleStation, GlobalVariables.mGameState);
		Assert.Equal (e_CAMERA_MODE.StationView, GlobalVariables.mCameraMode);
		Assert.True (On ("Catch-LeaveTrain") && !On ("GamePlayUICanvas"));
		Assert.False (GameTimerHandler.Instance.isTimmerUpdate);
		GameObject leaving = GameObject.Find ("Passenger(Clone)");
		host.Do ("wait 3.1");
		Near (LevelManager.Instance._Characters [0]._EndPoint.transform.position, leaving.transform.position);
		Assert.Equal (eGAME_STATE.GamePlay, GlobalVariables.mGameState);
		Assert.False (LevelManager.Instance._stationCharacterInfo [0]._StationStopPoint.activeSelf);
		Assert.True (GameTimerHandler.Instance.isTimmerUpdate);
		host.Do ("wait 1");
		Assert.Equal ("Go Ahead for Next Station", Host.Text ("WarningText"));
		Run (host, "OnStationStopLevelBase", "wait 3.1");
		Assert.Equal (eGAME_STATE.LevelComplete, GlobalVariables.mGameState);
		Assert.True (SoundController.Instance._LevelComplete.isPlaying);
	}

	[Fact]
	public void EndlessStationStopOnTimePays500CoinsOnceAndBoardsItsPassengers()
	{
		Host host = Drive ("endless");
		GameObject passenger = PatternManager.Instance.Patterns [0]._characterInfo [0]._Character;
		// Called twice, yet the 500 coins are paid once: 700 + 500 = 1200 in total coins. After 6
		// s the pattern's passenger is aboard and its station trigger is off; a Right switch then
		// changes the pattern's junction, not the level's.
		Run (host, "OnStationStopEndless", "OnStationStopEndless");
		Assert.Equal (eGAME_STATE.Station, GlobalVariables.mGameState);
		Assert.Equal (500, Game.InGameCoins);
		Assert.Equal (1200, PlayerPrefs.GetInt ("totalCoins"));
		Assert.True (passenger.GetComponent<CharacterAnimSelector> ().walk);
		host.Do ("wait 6");
		Assert.False (passenger.activeSelf);
		Assert.Equal (eGAME_STATE.GamePlay, GlobalVariables.mGameState);
		Assert.False (PatternManager.Instance.Patterns [0]._stationInfo._StationTrigger.enabled);
		Run (host, "ResetDirectionChangeValue Right", "DirectionChangeSlider 0.5");
		Assert.True (PatternManager.Instance.Patterns [0]._scrTrackChange [0].trackChanger._OtherRail.activeSelf);
		Assert.True (LevelManager.Instance._scrTrackChange [0].trackChanger._CurrentRail.activeSelf);
	}

	[Fact]
	public void NextPatternBringsItsSkyboxAndLight()
	{
		Host host = Drive ("endless");
		// Requesting the next direction reset moves to the next pattern, whose skybox and light
		// must replace the first ones.
		host.Do ("RequestToResetDirectionChangeValue");
		Assert.Equal ("Skybox1", RenderSettings.skybox.name);
		Assert.True (PatternManager.Instance.lights [1].activeSelf);
		Assert.False (PatternManager.Instance.lights [0].activeSelf);
	}

	[Fact]
	public void LevelCompleteStoresStarsAndCoinsUnlocksTheNextLevelThenAsksForARatingAndLaterToShare()
	{
		Host host = Drive ();
		// Setting the stop count to 1 makes the first station stop complete the level: 3 stars,
		// 300 coins and level 2 unlocked. Once Rate stores the rating, the next completion goes to
		// Share instead of Rate; the count is set again after the Retry because the reload brings
		// new LevelData.
		GameObject.Find ("LevelData").GetComponent<LevelData> ()._levelInfo [0]._LevelStop = 1;
		Run (host, "OnResetHornBool true", "OnButtonClick Horn", "OnStationStopLevelBase", "wait 4");
		Assert.True (On ("LevelComplete"));
		Assert.Equal (3, PlayerPrefs.GetInt ("Player_StarLevel1"));
		Assert.Equal (3, PlayerPrefs.GetInt (GlobalVariables.sTotalStarsGained));
		Assert.Equal (300, PlayerPrefs.GetInt ("sTotalCoinsAvaliable"));
		Assert.Equal ("300", Host.Text ("LC_RewardEarned"));
		Assert.Equal (2, PlayerPrefs.GetInt (GlobalVariables.sTotalUnlockedLevels));
		host.Do ("wait 1.1");
		Assert.Equal (eGAME_STATE.Rate, GlobalVariables.mGameState);
		Assert.True (On ("RateCanvas") && !On ("LevelComplete"));
		host.Do ("OnButtonClick Rate");
		Assert.Equal (1, PlayerPrefs.GetInt (GlobalVariables._sRatingString));
		Assert.True (On ("LevelComplete") && !On ("RateCanvas"));
		Run (host, "OnButtonClick Retry", "wait 3");
		Board (host);
		GameObject.Find ("LevelData").GetComponent<LevelData> ()._levelInfo [0]._LevelStop = 1;
		Run (host, "OnStationStopLevelBase", "wait 5.1");
		Assert.Equal (eGAME_STATE.Share, GlobalVariables.mGameState);
		host.Do ("OnButtonClick Cancel");
		Assert.True (On ("LevelComplete") && !On ("ShareCanvas"));
		host.Do ("OnButtonClick NextLevel");
		Assert.Equal ("TrainSelectionPage", GlobalVariables.sSceneToBeLoaded);
	}

	[Fact]
	public void CompleteScreenButtonsReachTheirServicesAndRateUsStoresThatThePlayerRated()
	{
		Host host = Drive ();
		StringWriter printed = new StringWriter ();
		TextWriter console = Console.Out;
		// Debug.Log in the stubs writes to Console, and the service stubs print what they are
		// asked, so Console is redirected to capture it and set back before the checks.
		Console.SetOut (printed);
		Run (host, "OnLevelCompleted", "OnButtonClick MoreGames", "OnButtonClick BTN_FACEBOOK", "OnButtonClick BTN_YOUTUBE",
			"OnButtonClick BTN_RATEUS", "OnButtonClick BTN_VIDEOWATCH", "OnButtonClick NoAds");
		Console.SetOut (console);
		Assert.Equal ("true", PlayerPrefs.GetString ("rated"));
		foreach (string asked in new[] { "more games", "Facebook: share", "OpenURL https://www.youtube.com", "rate the game", "reward coins200", "not paid" })
			Assert.Contains (asked, printed.ToString ());
	}

	[Fact]
	public void TutorialStepsFromTheCameraButtonThroughOkToTheBrakeAndTheCompletePopUp()
	{
		// During the tutorial the pause, light and camera buttons must change nothing; four OK
		// presses reach the acceleration step, and the OK after throttling removes the brake hint
		// and starts the timer. A triggered instruction later freezes time until its OK.
		Host host = Drive ("tutorial");
		Assert.True (GameObject.Find ("CameraButton").activeSelf);
		Run (host, "OnButtonClick PauseButton", "OnButtonClick Light", "OnButtonClick CameraButton", "OnButtonClick CameraButton");
		Assert.Equal (eGAME_STATE.GamePlay, GlobalVariables.mGameState);
		Assert.False (Train._HeadLights [0].activeSelf);
		for (int i = 0; i < 4; i++)
			host.Do ("OnButtonClick InsOkButton");
		Assert.Equal (e_INSTRUCTION_STATE.Accelration, GlobalVariables.mInsState);
		host.Do ("Accelerometer 0.6");
		Assert.True (GameObject.Find ("Break").activeSelf);
		Assert.False (GameTimerHandler.Instance.isTimmerUpdate);
		host.Do ("OnButtonClick InsOkButton");
		Assert.True (Game.NewTutorialUI.activeSelf && GameTimerHandler.Instance.isTimmerUpdate);
		Assert.Null (GameObject.Find ("Break"));
		host.Do ("ContinueLevelAfterTutorial");
		Assert.False (Game.NewTutorialUI.activeSelf);
		Assert.Equal (1, PlayerPrefs.GetInt ("Player_TutorialDone"));
		Run (host, "SetInstructionVisibleOnTrigger ChangeDirection_Left", "wait 0.3");
		Assert.Equal (eGAME_STATE.Instruction, GlobalVariables.mGameState);
		Assert.Equal (0, Time.timeScale);
		Assert.True (GameObject.Find ("ChangeDirection_Left").activeSelf);
		host.Do ("OnButtonClick InsOkButton");
		Assert.Equal (1, Time.timeScale);
		Assert.Null (GameObject.Find ("ChangeDirection_Left"));
	}

	[Fact]
	public void HaltInTheTutorialShowsTheTutorialCompletePopUp()
	{
		// Halt in the tutorial is expected to show the complete pop-up at once and store
		// TutorialComplete as 1.
		Host host = Drive ("tutorial");
		host.Do ("OnButtonClick Halt");
		Assert.True (Game.NewTutorialUI.activeSelf && Game.isTutorialCompletePopUpShow);
		Assert.Equal (1, PlayerPrefs.GetInt ("TutorialComplete"));
	}

	[Fact]
	public void ExitPopUpClosesQuitsToTheFailedScreenAndPlayOnReturnsToIt()
	{
		// CloseExit returns to GamePlay; from the failed screen the exit pop-up opens again, and
		// OnPlayOnClick closes it and stays on LevelFailed.
		Host host = Drive ();
		host.Do ("OnExitClick");
		Assert.True (On ("ExitCanvas"));
		host.Do ("CloseExit");
		Assert.False (On ("ExitCanvas"));
		Assert.Equal (eGAME_STATE.GamePlay, GlobalVariables.mGameState);
		Run (host, "OnExitClick", "ShowFailRef", "wait 0.6", "BtnClose", "wait 0.3");
		Assert.True (On ("LevelFailed") && !On ("ExitCanvas"));
		host.Do ("OnExitClick");
		Assert.True (On ("ExitCanvas"));
		host.Do ("OnPlayOnClick");
		Assert.Equal (eGAME_STATE.LevelFailed, GlobalVariables.mGameState);
		Assert.True (On ("LevelFailed") && !On ("ExitCanvas"));
	}
}
