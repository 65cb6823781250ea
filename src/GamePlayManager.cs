/*
 * Runs one gameplay scene of a train game. Start looks up the HUD, popups and level data by scene
 * object name, hides most canvases and seeds the timer and the XP star thresholds. Each frame,
 * Update refreshes the speed readout and engine sounds, reads the acceleration and direction
 * sliders, and awards XP while the train keeps to the speed limit. GlobalVariables.mGameState
 * decides what OnButtonClick does with a button name. Station arrivals, door coroutines, and the
 * complete, fail, revive, pause, rate and share flows each move that state on while switching
 * Canvas components. Stars, coins, unlocked levels and tutorial flags persist through PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class GamePlayManager : MonoBehaviour {

	/// <summary>
	/// Backing field of a lazy singleton. The getter fills it with FindObjectOfType on the first
	/// read that finds it null, and the setter lets other code replace it.
	/// </summary>
	private static GamePlayManager _instance = null;

	public static GamePlayManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(GamePlayManager)) as GamePlayManager;
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	public bool isTutorialMode;
	float f_StartYPos;
	float f_CurrentYPos;

	/// <summary>
	/// Copied from the acceleration slider by OnAccelerometerSlider on every frame the slider is
	/// read. Start zeroes it.
	/// </summary>
	[HideInInspector]
	public float f_DiffInSpeed;

	#region SETTINGSCREEN

	[Space (10)]
	public Text _gSpeed;
	public Text _trainNameWinPopUp;
	public Text _trainNameLosePopUp;
	public Text _WarningText;
	public Text _SpeedLimitText;

	[Space (10)]
	public Sprite[] _SoundImgs;

	/// <summary>
	/// The speed label uses _cColorForWaringText while the train is over its limiter value, and
	/// _cColorForNormalText otherwise (see UpdatedSpeed).
	/// </summary>
	[Space (10)]
	[SerializeField]
	private Color _cColorForNormalText;
	[SerializeField]
	private Color _cColorForWaringText;

	#endregion

	private float _fValIncrementSpeed = 15f;
	[HideInInspector]
	public float yHigherLimitOfAccel =.35f;
	/// <summary>
	/// Chooses which side's door points OnStationReached walks arriving characters to.
	/// </summary>
	[HideInInspector]
	public bool mb_IsStationLeftSide=true;

	//Slider Init
	[Space (10)]
	public Slider _gAccelSlider;
	[SerializeField]
	private Slider _gDirectionChangeSlider;

	[HideInInspector]
	public float yLowerLimitOfAccel=.1f;
	float xLowerLimitOfDirectionChange=.05f;
	float xHigherLimitOfDirectionChange=.23f;

	//Data Init
	LevelData _scrLevelData;
	Vector3 _AccelInputPos;

	///Assign datas during game start... 
	///so that the datas will be reseted after retry..
	void Start(){
		

		// Runs once per scene load. Retry reloads the scene, so every per-run counter is re-zeroed
		// here. Both weather objects are looked up by name and switched off, and the null checks
		// let a scene have neither.
		SnowEffect = GameObject.Find ("Snow");
		RainEffect = GameObject.Find ("Rain_Drop");

		if (SnowEffect)
			SnowEffect.SetActive (false);
		if (RainEffect)
			RainEffect.SetActive (false);
				

		// Cleared at the start of each run. SetXPandStarsCount sets it back to true after a
		// completed level.
		LevelSelectionHandler.FromComplete = false;

		ChangeInstructionState (e_INSTRUCTION_STATE.NoInstruction);
		GlobalVariables.mCurrentScene = eCURRENT_SCENE.GamePlay;
		// Must run before disableWarningText and the other calls below, because it is what assigns
		// _WarningText and the other UI references they use.
		SetDataOnStart ();

		f_DiffInSpeed = 0;
		InGameCoins = 0;
		InGameDistance = 0;
		mb_IsGameStarted = false;
		disableWarningText ();
		SoundController.Instance.playTrainCrowd ();

		GainedXp = 0;
		ShowAdsOnGameStart ();
	}

	#region // All Set and Hide Dependency
	//continue level after tutorial
	public void ContinueLevelAfterTutorial()
	{
		// Ends the tutorial. It resumes the countdown, returns to GamePlay and stores
		// "Player_TutorialDone", the key StartGamePlayAfterInitialCameraPos reads on later runs to
		// skip the tutorial, then hides the tutorial UI.
		ChangeInstructionState (e_INSTRUCTION_STATE.NoInstruction);
		GameTimerHandler.Instance.isTimmerUpdate =true;
		GlobalVariables.mGameState = eGAME_STATE.GamePlay;
		isTutorialMode = false;
		IsInstructionAvlaiable = false;
		PlayerPrefs.SetInt ("Player_TutorialDone", 1);
		isTutorialCompletePopUpShow = false;
		NewTutorialUI.SetActive (false);


	}

	//After Scene Start have to load the data from LEvel Data..
	void SetDataOnStart(){

		// Every reference below is found by exact object name. GameObject.Find returns only active
		// objects, so a renamed or inactive object makes the GetComponent call after it throw.
		Debug.LogError ("ALL Set");
		/*Settings screen..*/
		_gAccelSlider = GameObject.Find ("Accelerometer").GetComponent<Slider>();
		// The acceleration slider found just above and this direction slider are the inputs that
		// Update polls every frame.
		_gDirectionChangeSlider = GameObject.Find ("DirectionChangeSlider").GetComponent<Slider> ();

		_WarningText = GameObject.Find ("WarningText").GetComponent<Text> ();
		_gSpeed = GameObject.Find ("SpeedText").GetComponent<Text> ();
		_SpeedLimitText = GameObject.Find ("MaxSpeedText").GetComponent<Text> ();

		_SoundBtn = GameObject.Find ("SoundIcon").GetComponent<Image> (); 

		//Get PopUps
		_rateText = GameObject.Find ("RateText").GetComponent<Text> ();

		_LevelComplete  = GameObject.Find ("LevelComplete").GetComponent<ButtonAnims>();
		_LevelFailed    = GameObject.Find ("LevelFailed").GetComponent<ButtonAnims>();
		_Pause 	  		= GameObject.Find ("PausePopUp").GetComponent<ButtonAnims> ();
		// The completion popup is bound here only when isTutorialMode is already true at Start.
		// Otherwise StartGamePlayAfterInitialCameraPos binds it when the tutorial begins.
		if (isTutorialMode) {
			_TutorialComplete = NewTutorialUI.GetComponent<ButtonAnims> ();
		} 
		//Call All UIs based on each Case...
		_GamePlayUI = GameObject.Find ("GamePlayUICanvas").transform;

		TutorialUI = GameObject.Find ("TutorialUICanvas").transform;
		_HUDUI 			= GameObject.Find ("HUD-Display").transform;
		_CatchTrainUI 	= GameObject.Find ("Catch-LeaveTrain").transform;

		_ExitPopUp 		 = GameObject.Find ("ExitCanvas").GetComponent<ButtonAnims> ();
		_RatePopUp 	     = GameObject.Find ("RateCanvas").GetComponent<ButtonAnims>();
		_SharePopUp      = GameObject.Find ("ShareCanvas").GetComponent<ButtonAnims> ();

		//Xp Gained Text
		_XPText =GameObject.Find("XPGained").GetComponent<Text> ();

		//LecelComplete ScreenUIData..Assigned
		_LC_XP1 = GameObject.Find ("LC_XP1");
		_LC_XP2 = GameObject.Find ("LC_XP2");
		_LC_XP3 = GameObject.Find ("LC_XP3");

		_LC_XP1.GetComponent<Text>().text = string.Empty;
		_LC_XP2.GetComponent<Text>().text = string.Empty;
		_LC_XP3.GetComponent<Text>().text = string.Empty;

		//LevelComplete UIAssigned
		_LC_XP 		   = GameObject.Find ("LC_XPEarned");
		_LC_Rewards    = GameObject.Find ("LC_RewardEarned");
		_LC_LevelNo    = GameObject.Find ("LC_LevleNo");

		_LC_XP.GetComponent<Text>().text 	  = string.Empty;
		_LC_Rewards.GetComponent<Text>().text = string.Empty;

		//LevelFailed UIAssigned
		_LF_Coins   	= GameObject.Find ("LF_Coins");
		_LF_Distance    = GameObject.Find ("LF_Distance");
		_LF_TotalCoins  = GameObject.Find ("LF_TotalCoins");

		//Level Data Object and their values..
		_scrLevelData = GameObject.Find ("LevelData").GetComponent<LevelData> ();

		//Set all the Layers to False during Start...
		SetToInVisibleLayer(_HUDUI);
		// Disabling only the Canvas component hides each panel while its GameObject stays active.
		// SetToVisibleLayer turns it back on later.
		SetToInVisibleLayer(_CatchTrainUI);

		SetToInVisibleLayer(_LevelComplete.transform);
		SetToInVisibleLayer(_LevelFailed.transform);
		SetToInVisibleLayer(_Pause.transform);
		SetToInVisibleLayer(_ExitPopUp.transform);
		SetToInVisibleLayer(_SharePopUp.transform);
		SetToInVisibleLayer(_RatePopUp.transform);
	

		// Level number, stop count and duration all come from the first _levelInfo entry, so the
		// array must have at least one element.
		GlobalVariables.iCurrentLevel = _scrLevelData._levelInfo[0]._LevelNo;

		// In endless mode the countdown is not given a level duration.
		if (GlobalVariables.isEndlessMode) {
			Debug.Log ("Time");
		} else {
			GameTimerHandler.Instance.UpdateTime (_scrLevelData._levelInfo [0]._LevelSec);
		}


		// XP thresholds for one, two and three stars, compared against mi_XPPoint in
		// calculateStarsCountInUpdate.
		requiredXP1 = _scrLevelData.mi_XPRequired1;
		requiredXP2 = _scrLevelData.mi_XPRequired2;
		requiredXP3 = _scrLevelData.mi_XPRequired3;

		isLightsOn = false;

		
		// Needs _SoundBtn, which is assigned earlier in this method.
		CheckSoundImage ();
	}

	Sprite getTextureForCurrentLevel()
	{
		return new Sprite ();
	}

	#endregion

	/// <summary>
	/// TRAIN CONTROLLER...
	/// such as Touch Handling, Speed and XP updates...
	/// </summary>
	void Update(){
		
		// Per-frame order: speed readout and engine sounds, then the acceleration slider and
		// touch, then the timed XP award, then the direction slider.
		UpdatedSpeed ();
		TouchHandler ();
		OnUpdatedXPValues ();
		OnDirectionChangeSlider ();
	}

	/// <summary>
	/// The slider is read before the touch check, so speed input keeps working with no finger on
	/// the screen. Only the first touch is passed on.
	/// </summary>
	void TouchHandler(){
		OnAccelerometerSlider ();
		if (Input.touchCount <= 0)
			return;
		var touch = Input.touches [0];

		CheckForInputs (touch.position, touch.phase);
	}

	void CheckForInputs(Vector3 _touchPos, TouchPhase _touchPhase)
	{
	}

	/// <summary>
	/// Does nothing while the tutorial-complete popup is up. During instructions it reads the
	/// slider only at the Accelration step.
	/// </summary>
	void OnAccelerometerSlider(){

		if (isTutorialCompletePopUpShow)
			return;

		if (_gAccelSlider) {

			if (!IsInstructionAvlaiable || (IsInstructionAvlaiable && GlobalVariables.mInsState ==
			    e_INSTRUCTION_STATE.Accelration)) {

				f_DiffInSpeed = _gAccelSlider.value;

				// Only in reverse (TrainDirection -1) are values at or below zero clamped. For
				// example, a slider value of -0.3 gives f_DiffInSpeed -0.3 going forward but 0 in
				// reverse.
				if (LevelEnabler.TrainDirection == -1 && _gAccelSlider.value <= 0) {
					f_DiffInSpeed = 0;
				}


				// Pushing past half the slider during the acceleration lesson moves the tutorial
				// to the Break step, where the OK button finishes it.
				if (IsInstructionAvlaiable && f_DiffInSpeed > 0.5f) {
					ChangeInstructionState (e_INSTRUCTION_STATE.Break);
				}
			}
		}
	}

	/// <summary>
	/// Acts only while a swipe is armed through ResetDirectionChangeValue.
	/// </summary>
	void OnDirectionChangeSlider()
	{
		if (isTutorialCompletePopUpShow || mDirectionToChange == eDIRECTION_TO_CHANGE.None)
			return;

		// Values above 0.1 count as Right and below -0.1 as Left. Anything from -0.1 to 0.1 is
		// treated as no input.
		if (_gDirectionChangeSlider.value > 0.1f) {
			CalculateDirectionChange (eDIRECTION_TO_CHANGE.Right);
		} else if (_gDirectionChangeSlider.value < -0.1f) {
			CalculateDirectionChange (eDIRECTION_TO_CHANGE.Left);
		}
	}

	#region Onclick Functions
	public void OnAccelSliderClick()
	{
		OnAccelerometerSlider ();
	}

	public void OnDirectionChnageSliderClick()
	{
		OnDirectionChangeSlider ();
	}

	#endregion
	
	/// <summary>
	/// Dispatches a button name against the current game state, so the same name, such as "Retry"
	/// or "DoorOpen", does different work in different states. Every press is ignored while the
	/// tutorial-complete popup shows.
	/// </summary>
	public void OnButtonClick(string _str)
	{

		if (isTutorialCompletePopUpShow)
			return;
		switch (GlobalVariables.mGameState)
		{
		case eGAME_STATE.GamePlay:

			if (_str == "CameraButton")
			{
				// While an instruction is showing, the camera button works only at the
				// CameraButton step.
				if (!IsInstructionAvlaiable || (IsInstructionAvlaiable && GlobalVariables.mInsState == 
					e_INSTRUCTION_STATE.CameraButton)) {
					SoundController.Instance.OnButtonClick ();

					// The camera lesson alternates sub-states. From any sub-state other than
					// FreeHand, it sets the view to 3, switches to FreeHand and moves on to
					// TimeForLevels. From FreeHand, it switches to DriverMode and stays on the
					// CameraButton step.
					if (IsInstructionAvlaiable) {
						if (GlobalVariables.mInsSubState ==
							e_INSTRUCTION_STATE.CameraFreeHandMode) {
							GlobalVariables.mInsSubState = e_INSTRUCTION_STATE.CameraDriverMode;
							ChangeInstructionState (e_INSTRUCTION_STATE.CameraButton);
						} else {

							// Set to 3 so that the increment in OnChangeCameraButtonClick wraps
							// it: 3 + 1 = 4, which is above 2, so the view resets to 0
							// (FreeHandView).
							iCameraCurrentView = 3;
							GlobalVariables.mInsSubState = e_INSTRUCTION_STATE.CameraFreeHandMode;

							ChangeInstructionState (e_INSTRUCTION_STATE.TimeForLevels);

						}
					}
					OnChangeCameraButtonClick ();
				}
			}
			else if (_str == "Horn"){
				if (!IsInstructionAvlaiable || (IsInstructionAvlaiable && GlobalVariables.mInsState == 
				                                e_INSTRUCTION_STATE.Horn)) {
					OnHornClick ();
				}
			}
			else if (_str == "InsOkButton"){

				// OK walks the lesson chain TimeForLevels, SpeedLimit, Speed, XpPoints,
				// Accelration. Accelration moves on to Break through the slider rather than
				// through this button.
				SoundController.Instance.OnButtonClick ();

				if (GlobalVariables.mInsState == e_INSTRUCTION_STATE.TimeForLevels)
				{
					ChangeInstructionState (e_INSTRUCTION_STATE.SpeedLimit);
				}else if (GlobalVariables.mInsState == e_INSTRUCTION_STATE.SpeedLimit)
				{
					ChangeInstructionState (e_INSTRUCTION_STATE.Speed);
				}else if (GlobalVariables.mInsState == e_INSTRUCTION_STATE.Speed)
				{
					ChangeInstructionState (e_INSTRUCTION_STATE.XpPoints);
				}else if (GlobalVariables.mInsState == e_INSTRUCTION_STATE.XpPoints)
				{
					ChangeInstructionState (e_INSTRUCTION_STATE.Accelration);
				}else if (GlobalVariables.mInsState == e_INSTRUCTION_STATE.Break)
				{
					GameTimerHandler.Instance.isTimmerUpdate = true;
					isTutorialCompletePopUpShow = true;
					Debug.Log ("TutorialComplete");
					// Stores "TutorialComplete". The key StartGamePlayAfterInitialCameraPos
					// checks, "Player_TutorialDone", is written by ContinueLevelAfterTutorial.
					PlayerPrefs.SetInt ("TutorialComplete",1);
					ChangeInstructionState (e_INSTRUCTION_STATE.NoInstruction);
					_TutorialComplete.CallAllAnims ();
				}

			}
			else if (_str == "PauseButton")
			{
				// Pause and lights respond only when no instruction is showing.
				if (!IsInstructionAvlaiable) {
					OnPauseClick ();
					SoundController.Instance.OnButtonClick ();
				}
			}
			else if (_str == "Light"){
				if (!IsInstructionAvlaiable) {
					isLightsOn = !isLightsOn;
					SoundController.Instance.OnButtonClick ();
					TrainMovementScript.Instance.SetLights (isLightsOn);
				}
			}else if (_str == "Halt")
			{
				// In tutorial mode, Halt finishes the tutorial exactly as OK does at the Break
				// step.
				if (isTutorialMode){
					GameTimerHandler.Instance.isTimmerUpdate =true;
					isTutorialCompletePopUpShow = true;
					Debug.Log ("TutorialComplete");
					PlayerPrefs.SetInt ("TutorialComplete",1);
					ChangeInstructionState (e_INSTRUCTION_STATE.NoInstruction);
					_TutorialComplete.CallAllAnims ();
				}

			}

			break;
		// Level-complete buttons. Next, Retry and Home load another scene. The rest hand off to
		// ads, purchases, sharing or an external page.
		case eGAME_STATE.LevelComplete:	
			if (_str == "NextLevel")
			{
				OnNextLevelClick ();
				SoundController.Instance.OnButtonClick ();
			}
			else if (_str == "Retry")
			{
				OnRetryClick ();
				SoundController.Instance.OnButtonClick ();
			}	
			else if (_str == "Home")
			{
				OnHomeClick ();
				SoundController.Instance.OnButtonClick ();
			}
			else if (_str == "Share")
			{
				print("share clicked ");
				SoundController.Instance.OnButtonClick ();
				OnShareButtonInPopUpClick ();
			}	
			else if (_str == "Fshare")
			{
				print("share clicked ");
				SoundController.Instance.OnButtonClick ();
			}
			else if (_str == "MoreGames")
			{
				SoundController.Instance.OnButtonClick ();
				AdsManager.Instance.ShowMoreGames ();
			}
			else if (_str == "BTN_FACEBOOK")
			{
				FacebookHandler.Instance.Share ();
			}
			else if (_str == "BTN_YOUTUBE")
			{
				Application.OpenURL ("https://www.youtube.com/c/ExampleStudioChannel");
			}
			else if (_str == "BTN_RATEUS")
			{
				Debug.Log ("BTN_RATEUS");
				AdsManager.Instance.RateGame ();
				// Writes a "rated" string flag. The rate popup itself checks different keys (see
				// OnShowRatePopUp).
				PlayerPrefs.SetString("rated","true");

			}else if (_str == "BTN_VIDEOWATCH")
			{
				AdsManager.Instance.ShowRewardedVideo (RewardType.coins200);
			}else if (_str == "NoAds")
			{
				// Buys the first product index through Purchaser.
				Purchaser.Instance.BuyProductID (0);
			}
			break;
		case eGAME_STATE.LevelFailed:
			if (_str == "Retry")
			{
				SoundController.Instance.OnButtonClick ();
				OnRetryClick ();
				
			}	
			else if (_str == "Home")
			{
				OnHomeClick ();

				SoundController.Instance.OnButtonClick ();
			}
			else if (_str == "MoreGames")
			{
				SoundController.Instance.OnButtonClick ();
				AdsManager.Instance.ShowMoreGames ();
			}
			else if (_str == "BTN_FACEBOOK")
			{
				FacebookHandler.Instance.Share ();
			}
			else if (_str == "BTN_YOUTUBE")
			{
				Application.OpenURL ("https://www.youtube.com/c/ExampleStudioChannel");
			}
			else if (_str == "BTN_RATEUS")
			{
				Debug.Log ("BTN_RATEUS");
				AdsManager.Instance.RateGame ();
			}
			else if (_str == "BTN_VIDEOWATCH")
			{
				AdsManager.Instance.ShowRewardedVideo (RewardType.coins200);
			}
			else if (_str == "BTN_WATCH_UNLOCK")
			{
				AdsManager.Instance.ShowRewardedVideo (RewardType.unlockTrain);
			}
			else if (_str == "NoAds")
			{
				Purchaser.Instance.BuyProductID (0);
			}
			break;
		// Boarding at the first station. DoorOpen plays the door button's AudioSource if it has
		// one, walks waiting characters to the doors and shows the HUD. DoorClose leads, through
		// the coroutine, into StartGamePlayAfterInitialCameraPos.
		case eGAME_STATE.StartStation:
		
			
			if (_str == "DoorOpen")
			{
				
				if (CatchTrainHandler.Instance.btnDoor[0].GetComponent<AudioSource>())
				{
					CatchTrainHandler.Instance.btnDoor[0].GetComponent<AudioSource>().Play ();
				}
				
				TrainMovementScript.Instance.OpenDoor ();
				
				OnStationCatchTrain ();
				SetToVisibleLayer (_HUDUI);
				
				// isSetToGamePlay is false, so after 3 seconds the coroutine only swaps the open
				// button for the close button.
				StartCoroutine (ieRequestToDoorButton (3, false, eGAME_STATE.StartStation));
			}else if (_str == "DoorClose")
			{
				//open close sound
				if (CatchTrainHandler.Instance.btnDoor[1].GetComponent<AudioSource>())
				{
					CatchTrainHandler.Instance.btnDoor[1].GetComponent<AudioSource>().Play ();
				}
				TrainMovementScript.Instance.CloseDoor ();
				
				
				// isSetToGamePlay is true, so after 1 second the close button hides and the
				// StartStation branch starts gameplay.
				StartCoroutine (ieRequestToDoorButton (1, true, eGAME_STATE.StartStation));
			}
			
			break;
		
		// Intermediate stop. Opening lets passengers out through OnStationReached and shows the
		// close button 3 seconds later. Closing runs CheckForLevelComplete 1 second later.
		case eGAME_STATE.MiddleStation:
		
			
			if (_str == "DoorOpen")
			{
				
				print("mid station");
				SoundController.Instance.OnButtonClick ();
				
				
				TrainMovementScript.Instance.OpenDoor ();
				
				OnStationReached ();
				
				StartCoroutine (ieRequestToDoorButton (3, false, eGAME_STATE.MiddleStation));
			}else if (_str == "DoorClose")
			{
				SoundController.Instance.OnButtonClick ();
				TrainMovementScript.Instance.CloseDoor ();
				
				
				
				StartCoroutine (ieRequestToDoorButton (1, true, eGAME_STATE.MiddleStation));
			}
			
			break;
		
		// The final stop has no close step. Opening passes true, so after 3 seconds
		// CheckForLevelComplete runs directly.
		case eGAME_STATE.LastStation:
		
			
			if (_str == "DoorOpen")
			{
				
				print("last station");
				
				SoundController.Instance.OnButtonClick ();
				TrainMovementScript.Instance.OpenDoor ();
				
				OnStationLeaveTrain ();
				
				StartCoroutine (ieRequestToDoorButton (3, true, eGAME_STATE.LastStation));
			}
			
			break;
		
		// Buttons on a triggered instruction. Both resume time, which SetDelayOnPause froze, and
		// clear the instruction.
		case eGAME_STATE.Instruction:


			if (_str == "InsOkButton")
			{
				SoundController.Instance.OnButtonClick ();
				Time.timeScale = 1f;

				GlobalVariables.mGameState = eGAME_STATE.GamePlay;
				ChangeInstructionState (e_INSTRUCTION_STATE.NoInstruction);

			}else if (_str == "Halt")
			{
				SoundController.Instance.OnButtonClick ();
				Time.timeScale = 1f;
				Debug.Log ("Halt");
				GlobalVariables.mGameState = eGAME_STATE.GamePlay;
				ChangeInstructionState (e_INSTRUCTION_STATE.NoInstruction);
			}
			break;
		// This case is reached only once SetDelayOnPause has switched the state to Pause. Until
		// then EnablePausePopUp holds the state at Station, so presses during the opening
		// animation do nothing.
		case eGAME_STATE.Pause:
			
			if (_str == "Resume")
			{
				SoundController.Instance.OnButtonClick ();
				ClosePausePopUp ();
			}
			else if (_str == "Retry")
			{
				SoundController.Instance.OnButtonClick ();
				OnRetryClick ();
			}	
			else if (_str == "Sound")
			{
				SoundController.Instance.OnButtonClick ();
				// Toggles the stored sound setting, then redraws the icon from it.
				SoundController.Instance.ChangeSoundState ();
				CheckSoundImage ();
			}
			else if (_str == "Home")
			{
				SoundController.Instance.OnButtonClick ();
				OnHomeClick ();
			}
			else if (_str == "MoreGames")
			{
				SoundController.Instance.OnButtonClick ();
				AdsManager.Instance.ShowMoreGames ();
			}
			break;
		case eGAME_STATE.Rate:
			if (_str == "Rate")
			{
				SoundController.Instance.OnButtonClick ();
				OnRateClick ();
				
			}	
			else if (_str == "Cancel")
			{
				SoundController.Instance.OnButtonClick ();
				OnCancelRateClick ();
			}
			else if (_str == "Later")
			{
				SoundController.Instance.OnButtonClick ();
				OnLaterClick ();
			}
			break;
		// The back button and Cancel both close the share popup back to the level-complete screen.
		case eGAME_STATE.Share:
			if (_str == "UnityBackButton")
			{
				SoundController.Instance.OnButtonClick ();
				OnShareCancelClick ();
				
				
			}	
			else if (_str == "Share")
			{
				SoundController.Instance.OnButtonClick ();
				OnShareButtonInPopUpClick ();
			}
			else if (_str == "Cancel")
			{
				SoundController.Instance.OnButtonClick ();
				OnShareCancelClick ();
			}
			
			
			break;
		}
	}

	/// <summary>
	/// Shown on the fail screen only while the selected train still needs rewarded videos to
	/// unlock.
	/// </summary>
	[SerializeField]
	public Button _watchVideo;
	public void WatchVideoUnlockUpdate()
	{

		// The stored string holds one digit per train, indexed by the selected train. For example,
		// "0300" with train 1 selected gives 3, so the button reads "Watch 3 videos to unlock".
		// The string must reach that index and hold a digit there, or indexing or int.Parse
		// throws.
		int videosToWatch = int.Parse (PlayerPrefs.GetString (GlobalVariables.VideoToUnlock).ToCharArray () [GlobalVariables.i_CurrentTrainSelected].ToString ());
		if (videosToWatch>0) {
			_watchVideo.gameObject.SetActive (true);
			_watchVideo.GetComponentInChildren<Text>().text = "Watch "+videosToWatch+" videos to unlock";
		}
		else
		_watchVideo.gameObject.SetActive (false);
	}

	/// <summary>
	/// Drives the door buttons. btnDoor[0] (open) hides at once. After _time seconds, btnDoor[1]
	/// (close) is shown only when isSetToGamePlay is false. When it is true, the scene moves on
	/// according to _currentState.
	/// </summary>
	IEnumerator ieRequestToDoorButton(float _time, bool isSetToGamePlay, eGAME_STATE _currentState)
	{
		CatchTrainHandler.Instance.btnDoor [0].SetActive (false);
		
		
		yield return new WaitForSeconds (_time);
		
		
		// With isSetToGamePlay true this hides the close button. With false it reveals it, ready
		// for "DoorClose".
		CatchTrainHandler.Instance.btnDoor [1].SetActive (!isSetToGamePlay);
		
		
		
		
		
		
		// Continues only when the doors are done. The first station starts driving in free-hand
		// camera view, and later stations go on to the level-complete check.
		if (isSetToGamePlay)
		{
			
			if (_currentState == eGAME_STATE.StartStation)
			{
				
				StartGamePlayAfterInitialCameraPos ();
				
				SetToInVisibleLayer (_CatchTrainUI);
				GlobalVariables.mCameraMode = e_CAMERA_MODE.FreeHandView;
				CameraSmoothFollowWithRotation.Instance.SetTargetForCameraToFollow ();
			}
			else if (_currentState == eGAME_STATE.MiddleStation || _currentState == eGAME_STATE.LastStation)
			{
				CheckForLevelComplete ();
			}
			
		}
	}
	
	
	/// <summary>
	/// Shows sprite 1 when the stored sound value is 1, and sprite 0 otherwise, including when the
	/// key was never set, since GetInt then returns 0. _SoundImgs needs at least two entries.
	/// </summary>
	public void CheckSoundImage()
	{
		
		if (PlayerPrefs.GetInt (GlobalVariables.sSoundsString) == 1)
		{
			_SoundBtn.sprite = _SoundImgs [1];
		}
		else
		{
			_SoundBtn.sprite = _SoundImgs [0];
		}
	}

	/// <summary>
	/// Cycles the driving views 0, 1, 2 and back to 0. It does nothing while a static camera is
	/// active.
	/// </summary>
	public void OnChangeCameraButtonClick()
	{
		if (isStaticCamera)
		{
			return;
		}

		// Any value above 2 wraps to 0. That includes 2 itself and the special tags 3, 4 and 10
		// set by SetCameraBasedOnTag, so for example 4 + 1 = 5 becomes 0 (FreeHandView).
		iCameraCurrentView++;
		if (iCameraCurrentView > 2)
		{
			iCameraCurrentView = 0;
		}
		switch (iCameraCurrentView)
		{
		case 0:
			GlobalVariables.mCameraMode = e_CAMERA_MODE.FreeHandView;
			break;
		case 1:
			GlobalVariables.mCameraMode = e_CAMERA_MODE.FrontView;
			break;
		case 2:
			GlobalVariables.mCameraMode = e_CAMERA_MODE.TrainFullView;
			break;
		}
		CameraSmoothFollowWithRotation.Instance.SetTargetForCameraToFollow ();

	}
	/// <summary>
	/// Stores the tag, maps it to a camera mode and retargets the camera. A tag with no case keeps
	/// the previous mode but is still stored and retargeted.
	/// </summary>
	void SetCameraBasedOnTag(int tag)
	{
		iCameraCurrentView = tag;
		switch (iCameraCurrentView)
		{
		case 0:
			GlobalVariables.mCameraMode = e_CAMERA_MODE.FreeHandView;
			break;
		case 1:
			GlobalVariables.mCameraMode = e_CAMERA_MODE.FrontView;
			break;
		case 2:
			GlobalVariables.mCameraMode = e_CAMERA_MODE.TrainFullView;
			break;
		// Tag 3 shares the full-train view with tag 2.
		case 3:
			GlobalVariables.mCameraMode = e_CAMERA_MODE.TrainFullView;
			break;
		case 4:
			GlobalVariables.mCameraMode = e_CAMERA_MODE.StationView;
			break;
		case 10:
			GlobalVariables.mCameraMode = e_CAMERA_MODE.CrashView;
			break;
		}
		CameraSmoothFollowWithRotation.Instance.SetTargetForCameraToFollow ();

	}

	/// <summary>
	/// Returns early when there is no train. It drives the route pointer outside endless mode,
	/// picks the engine sound for the current speed band and formats the speed label.
	/// </summary>
	void UpdatedSpeed(){

		if (!TrainMovementScript.Instance) {
			return;
		}
		if (!GlobalVariables.isEndlessMode) {
			if (PointerHandler.Instance)
				PointerHandler.Instance.UpdateToProcess ();
		}
		// Sound bands: 50 and above plays fast, 1 to 49 plays slow, and 0 or below plays idle. The
		// paired flags make each sound start only once per entry into its band. A speed between 49
		// and 50, such as 49.5, changes nothing.
		if (TrainMovementScript.Instance.m_fTrainSpeed >= 50f  && goingSpeed == false ) {
			SoundController.Instance.TrainFastSound ();
			goingSpeed = true;
			goingSlow = false;
				
		}else if(TrainMovementScript.Instance.m_fTrainSpeed >=1 && TrainMovementScript.Instance.m_fTrainSpeed <=49 && goingSlow == false){
						// Entering the slow band arms crowdSnd, so the idle sound plays only after
						// the train has been in this band since the last idle.
						SoundController.Instance.TrainSlowSound ();
						goingSlow = true;
						goingSpeed = false;
						crowdSnd = true;
		}else if(TrainMovementScript.Instance.m_fTrainSpeed <= 0 && crowdSnd == true){
			// These flags are static, so they keep their values across a scene reload. Start does
			// not reset them.
			crowdSnd = false;
			SoundController.Instance.playTrainidle ();
			goingSlow = false;
			goingSpeed = false;
			
		}
		
		if (TrainMovementScript.Instance) {
			// Forward speed shows as a bare number and reverse speed with an "R" prefix, for
			// example 12 in reverse shows "R12". Coming to a stop while in reverse sets
			// LevelEnabler.ReverseDone.
			if (LevelEnabler.TrainDirection == 1) {
				_gSpeed.text = "" + TrainMovementScript.Instance.m_fTrainSpeed;
			} else {
				_gSpeed.text = "R" + TrainMovementScript.Instance.m_fTrainSpeed;
				if (TrainMovementScript.Instance.m_fTrainSpeed == 0) {
					LevelEnabler.ReverseDone = true;
				}
			}

			// The warning colour applies only when speed strictly exceeds the limit. Equal to the
			// limit counts as normal.
			if (TrainMovementScript.Instance.m_fTrainSpeed > TrainMovementScript.Instance.m_iSpeedLimiterValue) {
				_gSpeed.color = _cColorForWaringText;
			} else {
				_gSpeed.color = _cColorForNormalText;
			}

		} else {
			_gSpeed.text = "" + 0;
		}

	}

	/// <summary>
	/// Snaps the label back to its anchor, records its world y, then tweens it 400 units up over
	/// 1.5 seconds after the delay. Each call schedules its own clear, so when calls overlap, the
	/// first scheduled clear empties whatever text is showing at that moment.
	/// </summary>
	public void SetWarningText(string _str, Color _color, int delay = 0)
	{
		_WarningText.text = _str;
		_WarningText.gameObject.GetComponent<RectTransform> ().anchoredPosition3D = Vector3.zero;
		OnWarningTextYPosition = _WarningText.gameObject.transform.position.y;

		iTween.MoveTo (_WarningText.gameObject, iTween.Hash (
			"y", OnWarningTextYPosition +400, "time", 1.5f,
		"delay", delay, "easetype", iTween.EaseType.linear));
		_WarningText.color = _color;
		// The text clears when the move ends, 1.5 seconds after the delay.
		Invoke ("disableWarningText", 1.5f + delay);
	}

	void disableWarningText()
	{
		_WarningText.text = string.Empty;
		_WarningText.gameObject.GetComponent<RectTransform> ().anchoredPosition3D = Vector3.zero;
	}
	/// <summary>
	/// Finds the label again on each call, then updates both the label and the train's limiter. The
	/// limiter is what UpdatedSpeed and OnUpdatedXPValues compare against.
	/// </summary>
	public void SetSpeedLimit(int speedLimit)
	{
		_SpeedLimitText = GameObject.Find ("MaxSpeedText").GetComponent<Text> ();
		_SpeedLimitText.text = "" + speedLimit;
		TrainMovementScript.Instance.m_iSpeedLimiterValue = speedLimit;
	}

	/// <summary>
	/// Costs 100 XP, floored at 0. For example, 60 XP becomes -40, which is clamped to 0, and the
	/// star count is then recomputed.
	/// </summary>
	public void OnSignalBroke()
	{
		SetWarningText (" ", Color.red);
		mi_XPPoint -= 100;
		if (mi_XPPoint <= 0)
			mi_XPPoint = 0;
		calculateStarsCountInUpdate ();
	}

	/// <summary>
	/// Opens or closes a horn window. When a window closes (false) while it is still open, meaning
	/// the horn was not used, the player loses 100 XP, floored at 0.
	/// </summary>
	public void OnResetHornBool(bool isEnable)
	{
		if (!isEnable && mb_HornEnabled) {
			SetWarningText ("- 100XP", Color.red);
			mi_XPPoint -= 100;
			if (mi_XPPoint <= 0)
				mi_XPPoint = 0;
			calculateStarsCountInUpdate ();
		}
		mb_HornEnabled = isEnable;
	}

	/// <summary>
	/// Uses up an open horn window for +250 XP. A second press inside the same window does nothing.
	/// </summary>
	public void OnHornClick()
	{
		if (!mb_HornEnabled)
			return;

		mb_HornEnabled = false;
		mi_XPPoint += 250;
		calculateStarsCountInUpdate ();
		SetWarningText ("250XP", Color.white);
	}

	/// <summary>
	/// Arms the swipe direction that OnDirectionChangeSlider must see before the next track changer
	/// fires. None disarms it.
	/// </summary>
	public void ResetDirectionChangeValue(eDIRECTION_TO_CHANGE changeInDirection)
	{
		mDirectionToChange = changeInDirection;
	}

	/// <summary>
	/// Starts the next pattern's track changers from index 0 and switches to that pattern's skybox.
	/// It turns every pattern light off, then turns on only the one at nextPatternId.
	/// </summary>
	public void RequestToResetDirectionChangeValue()
	{
		mi_DirectionChangeArrayVal = 0;
		RenderSettings.skybox = PatternManager.Instance.skyboxes [PatternManager.Instance.nextPatternId];
		foreach (GameObject patternLight in PatternManager.Instance.lights) {
			patternLight.SetActive (false);
		}
		PatternManager.Instance.lights [PatternManager.Instance.nextPatternId].SetActive (true);
	}

	/// <summary>
	/// A swipe in the wrong direction is ignored and the armed direction stays, so the player can
	/// still swipe the right way.
	/// </summary>
	void CalculateDirectionChange(eDIRECTION_TO_CHANGE swipedDirection)
	{
		if (mDirectionToChange == swipedDirection) {
			RequestToSwipe ();
		}
	}

	/// <summary>
	/// Fires the track changer at the running index and hides its first child. The changer comes
	/// from the current pattern in endless mode and from LevelManager otherwise. The index advances
	/// and the swipe disarms even when the index is out of range.
	/// </summary>
	void RequestToSwipe()
	{
		if (GlobalVariables.isEndlessMode && mi_DirectionChangeArrayVal < PatternManager.Instance.Patterns [PatternManager.Instance.currentPatternId]._scrTrackChange.Length) {
			PatternManager.Instance.Patterns [PatternManager.Instance.currentPatternId]._scrTrackChange [mi_DirectionChangeArrayVal].trackChanger.OnChangeTrackClick ();
			PatternManager.Instance.Patterns [PatternManager.Instance.currentPatternId]._scrTrackChange [mi_DirectionChangeArrayVal].trackChanger.transform.GetChild (0).gameObject.SetActive (false);
		} else if (mi_DirectionChangeArrayVal < LevelManager.Instance._scrTrackChange.Length) {
			LevelManager.Instance._scrTrackChange [mi_DirectionChangeArrayVal].trackChanger.OnChangeTrackClick ();
			LevelManager.Instance._scrTrackChange [mi_DirectionChangeArrayVal].trackChanger.transform.GetChild (0).gameObject.SetActive (false);
		}
		mi_DirectionChangeArrayVal++;
		mDirectionToChange = eDIRECTION_TO_CHANGE.None;
	}

	/// <summary>
	/// Remembers the current view in cameraOldTag and blocks view cycling. Only OnPlaceView also
	/// records the target transform in _currentTraget.
	/// </summary>
	public void OnStaticCameraEntry(e_CAMERA_MODE cameraMode, Transform trans)
	{
		isStaticCamera = true;
		cameraOldTag = iCameraCurrentView;
		Debug.Log ("cameraOldTag :" + cameraOldTag);
		if (cameraMode == e_CAMERA_MODE.OnPlaceView) {
			_currentTraget = trans;
		}
		CameraSmoothFollowWithRotation.Instance.SetCameraToStatic (cameraMode);
	}

	/// <summary>
	/// Toggles the current pattern's tunnel effect. Entering forces the free-hand view. Leaving
	/// keeps whatever mode is current, and iCameraCurrentView is left unchanged.
	/// </summary>
	public void OnTunnelEnterTrain(bool isOnTunnel)
	{
		PatternManager.Instance.RequestToEnableEffect (PatternManager.Instance.currentPatternId, isOnTunnel);
		isTrainOnTunnel = isOnTunnel;
		if (isTrainOnTunnel) {
			GlobalVariables.mCameraMode = e_CAMERA_MODE.FreeHandView;
			CameraSmoothFollowWithRotation.Instance.SetTargetForCameraToFollow ();
		}
	}

	/// <summary>
	/// Always returns to view 0 rather than to the view saved in cameraOldTag.
	/// </summary>
	public void OnStaticCameraExit()
	{
		isStaticCamera = false;
		iCameraCurrentView = 0;
		SetCameraBasedOnTag (iCameraCurrentView);
	}

	public void OnLevelFailed()
	{
		Debug.Log (" show fail " + GlobalVariables.mGameState);
		// This returns unless the state is already LevelFailed, so callers must set the state
		// before calling. ShowFailRef does this.
		if (GlobalVariables.mGameState != eGAME_STATE.LevelFailed)
			return;

		// Tag 10 selects the crash view.
		SetCameraBasedOnTag (10);
		SoundController.Instance.PlayLevelFailed ();
		GlobalVariables.mGameState = eGAME_STATE.LevelFailed;

		// Rewards follow the stars held at the moment of failure. For example, 2 stars pays
		// mi_CoinReward2, and 0 stars pays nothing.
		int coinsRewards = 0;
		if (unlockedStars == 1) {
			coinsRewards = _scrLevelData.mi_CoinReward1;
		} else if (unlockedStars == 2) {
			coinsRewards = _scrLevelData.mi_CoinReward2;
		} else if (unlockedStars == 3) {
			coinsRewards = _scrLevelData.mi_CoinReward3;
		}
		coinsCollected = coinsRewards;
		// Coins for the stars reached so far are added to the stored total on every failure;
		// ReviveOnSuccess takes them back, as the level goes on.
		PlayerPrefs.SetInt ("sTotalCoinsAvaliable",PlayerPrefs.GetInt ("sTotalCoinsAvaliable")+coinsCollected);

		// The first failure in a scene offers a revive. Any later failure goes straight to the
		// fail popup. The flag is an instance field, so a retry (scene reload) offers a revive
		// again.
		if (!hasShownWatchVideo) {
			hasShownWatchVideo = true;
			Invoke ("EnableRevivePopup", 0.5f);
		} else {
			Invoke ("EnableLevelFailedPopUp", 0.5f);
		}
		// Set true on failure and cleared by ReviveOnSuccess.
		mb_IsBreak = true;
	}

	[HideInInspector]
	public bool mb_IsTouchHasTexture;
	/// <summary>
	/// Target transform recorded by OnStaticCameraEntry for the OnPlaceView mode.
	/// </summary>
	public Transform _currentTraget;   

	bool isLightsOn;
	Image _SoundBtn;

	[HideInInspector]
	public bool mb_IsGameStarted;
	[HideInInspector]
	public eDIRECTION_TO_CHANGE mDirectionToChange;
	/// <summary>
	/// Index of the next track changer that RequestToSwipe fires.
	/// RequestToRequestToResetDirectionChangeValue sets it back to 0.
	/// </summary>
	int mi_DirectionChangeArrayVal ;

	[HideInInspector]
	public int InGameCoins;
	[HideInInspector]
	public float InGameDistance;
	[HideInInspector]
	public bool mb_IsBreak;

	[Space (10)]
	Vector3 StartTouchPos;
	Vector3 CurrentTouchPos;

	bool isStaticCamera;
	[HideInInspector]
	public bool isTrainOnTunnel;
	public GameObject SnowEffect;
	public GameObject RainEffect;
	/// <summary>
	/// Revive offer panel. EnableRevivePopup shows it, and BtnClose or ReviveOnSuccess hide it.
	/// </summary>
	public GameObject Revive;
	/// <summary>
	/// Limits the revive offer to the first failure in each scene load.
	/// </summary>
	bool hasShownWatchVideo;
	float speedOfUpdateScore;
	bool isHold;


	#region NewTutorialChanges
	[HideInInspector]
	public bool isTutorialCompletePopUpShow;
	#endregion

	#region Camera

	/// <summary>
	/// Speed-band flags used by UpdatedSpeed so that each engine sound starts only once per band
	/// change.
	/// </summary>
	public static bool goingSlow;
	public static bool goingSpeed;
	public static bool crowdSnd;
	/// <summary>
	/// 0 to 2 are the cycled driving views. SetCameraBasedOnTag also stores the special tags 3, 4
	/// and 10.
	/// </summary>
	[HideInInspector]
	public int iCameraCurrentView;

	#endregion

	#region Warning Text Animations
	float OnWarningTextYPosition; 
	#endregion
	// use when landing on station till catch and leave train
	#region 

	[Space (10)]
	[SerializeField]
	private Transform TutorialUI;
	[SerializeField]
	private Transform _GamePlayUI;
	[SerializeField]
	private Transform _CatchTrainUI;
	[SerializeField]
	private Transform _HUDUI;

	[HideInInspector]
	public bool IsInstructionAvlaiable;
	public GameObject NewTutorialUI;
	[SerializeField]
	private ButtonAnims _TutorialComplete;
	private ButtonAnims _LevelComplete;
	private ButtonAnims _LevelFailed;
	private ButtonAnims _Pause;
	private ButtonAnims _ExitPopUp;
	private ButtonAnims _RatePopUp;
	private ButtonAnims _SharePopUp;

	//Level Complete..
	private GameObject _LC_S1;
	private GameObject _LC_S2;
	private GameObject _LC_S3;
	private GameObject _LC_Rewards;
	private GameObject _LC_XP;

	private GameObject _LC_XP1;
	private GameObject _LC_XP2;
	private GameObject _LC_XP3;
	private GameObject _LC_LevelNo;

	//Level Fail..
	private GameObject _LF_Coins;
	private GameObject _LF_Distance;
	private GameObject _LF_TotalCoins;

	#endregion

	#region GeneralValues
	bool mb_HornEnabled;
	GUITexture _gHornImg;
	int _iCurrentStationIndex;
	int cameraOldTag;
	/// <summary>
	/// Coin reward from the last fail or completion. OnLevelFailed adds it to the stored total,
	/// ReviveOnSuccess takes it back, SetXPandStarsCount adds it on completion, and the fail screen
	/// displays it.
	/// </summary>
	static int coinsCollected;

	//collect XP during entire level..
	float mf_TimerToCalculateXP;
	/// <summary>
	/// The XP award is checked once this timer reaches 1 second (see OnUpdatedXPValues).
	/// </summary>
	float mf_TimerTargetToCalculateXP=1;
	int mi_XPPoint;
	[Space (10)]
	private Text _XPText;
	public Text _KMText;
	private Text _rateText;

	int requiredXP1;
	int requiredXP2;
	int requiredXP3;

	/// <summary>
	/// unlockedStars is the star count the rewards use. previousStarsCount is the same value, kept
	/// so the count can be frozen at three.
	/// </summary>
	int unlockedStars;
	int previousStarsCount;

	[HideInInspector]
	public bool mb_isTimeUp;
	private GameObject _star1;
	private GameObject _star2;
	private GameObject _star3;

	/// <summary>
	/// Static copy of the XP at the last star update. It stops changing once three stars are
	/// reached.
	/// </summary>
	public static int GainedXp;
	public static bool InPlayArea;
	/// <summary>
	/// How many saved samples back ReviveOnSuccess rewinds the train. For example, with 10 saved
	/// engine positions it uses index 10 - 3 = 7.
	/// </summary>
	int count = 3;
	#endregion



	/// <summary>
	/// The state to return to after the pause delay or the exit popup. It defaults to Pause.
	/// </summary>
	eGAME_STATE _ExitState = eGAME_STATE.Pause;
	#region // Door Open
	/// <summary>
	/// Same as DoorClose at the first station, without the door sound: after 1 second it starts
	/// gameplay.
	/// </summary>
	public void doorclose(){
		TrainMovementScript.Instance.CloseDoor (); 

		StartCoroutine (ieRequestToDoorButton (1, true, eGAME_STATE.StartStation));


	}
	#endregion
	#region // Go To Next Station Level Base
	/// <summary>
	/// Saves the driving view, switches to the station camera and applies drag 100 through
	/// RequestToRigiDrag. CheckForLevelComplete later passes 0 to undo it.
	/// </summary>
	public void OnStationStopLevelBase()
	{
		cameraOldTag = iCameraCurrentView;
		SetWarningText ("Station Reached",Color.green);
		SetCameraBasedOnTag (4);

		TrainMovementScript.Instance.RequestToRigiDrag (100);
		// Uses up one stop. For example, 2 remaining becomes 1, so this is a middle station. 1
		// becomes 0, so this is the last station.
		_scrLevelData._levelInfo [0]._LevelStop--;

		// Endless mode always takes the middle-station branch.
		if (GlobalVariables.isEndlessMode || _scrLevelData._levelInfo [0]._LevelStop > 0) {
			//Disable Train Controls									
			GlobalVariables.mGameState = eGAME_STATE.MiddleStation;
			SetToInVisibleLayer (_GamePlayUI);
			SetToVisibleLayer (_CatchTrainUI);

			TrainMovementScript.Instance.OpenDoor ();

			OnStationLeaveTrain ();

			// Both branches open the doors, let passengers out and, after 3 seconds, call
			// CheckForLevelComplete through the LastStation path. That check decides between
			// resuming and completing.
			StartCoroutine (ieRequestToDoorButton (3, true, eGAME_STATE.LastStation));
		} else {
			//Disable Train Controls	
			GlobalVariables.mGameState = eGAME_STATE.LastStation;
			SetToInVisibleLayer (_GamePlayUI);
			SetToVisibleLayer (_CatchTrainUI);

			TrainMovementScript.Instance.OpenDoor ();

			OnStationLeaveTrain ();

			StartCoroutine (ieRequestToDoorButton (3, true, eGAME_STATE.LastStation));

		}
	}
	#endregion
	#region //Go To Next Station Which Dosen;t need to care about Level
	/// <summary>
	/// Endless-mode arrival. It stops the train at the station, opens the doors and walks waiting
	/// characters to them, then resumes after 6 seconds through CheckForLevelComplete, which in
	/// endless mode always continues.
	/// </summary>
	public void OnStationStopEndless()
	{
		cameraOldTag = iCameraCurrentView;
		SetWarningText ("Station Reached",Color.green);
		SetCameraBasedOnTag (4);

		// No OnButtonClick case handles the Station state, so buttons are inert during the stop.
		GlobalVariables.mGameState = eGAME_STATE.Station;

		TrainMovementScript.Instance.RequestToRigiDrag (100);


		TrainMovementScript.Instance.OpenDoor ();
		OnStationReached ();
		// A still-running countdown means the train arrived in time. That pays 500 coins to both
		// the run counter and GameManager's saved total, then stops the countdown so the bonus is
		// paid once per arrival.
		if (GameTimerHandler.Instance.isTimmerUpdate) {
			Debug.Log ("Reached in Time");

			InGameCoins = InGameCoins+500; 
			SetWarningText ("+500 Coins",Color.white);
			if (GameManager.Instance) {
				GameManager.Instance.totalCoins =
					GameManager.Instance.totalCoins + 500;
				PlayerPrefs.SetInt ("totalCoins", GameManager.Instance.totalCoins);
			}
			GameTimerHandler.Instance.isTimmerUpdate = false;
		}

		// CheckForLevelComplete restarts the countdown when it resumes.
		Invoke ("CheckForLevelComplete", 6);
	}
	#endregion

	private void CheckForLevelComplete()
	{	
		// Always scheduled. showrateandshare acts only if the state is LevelComplete 2 seconds
		// later.
		Invoke("showrateandshare",2f);
		// Passes 0 to undo the drag of 100 applied on arrival.
		TrainMovementScript.Instance.RequestToRigiDrag (0);
		// Only a non-endless level with no stops left completes. Every other case resumes driving.
		if (!GlobalVariables.isEndlessMode && _scrLevelData._levelInfo [0]._LevelStop <= 0)
		{
			SoundController.Instance.PlayLevelComplete ();
			OnLevelCompleted ();
		}
		else
		{
			// Disables this station's trigger, stop point and road blocker so the train can leave
			// and the station does not fire again.
			RequestToHideStationObject (_iCurrentStationIndex);
			SetCameraBasedOnTag(cameraOldTag);
			SetToVisibleLayer (_GamePlayUI);
			SetToInVisibleLayer (_CatchTrainUI);
			GameTimerHandler.Instance.isTimmerUpdate = true;
			GlobalVariables.mGameState = eGAME_STATE.GamePlay;
			// 1 second later, GoAgain advances the station index, so the hide above still uses the
			// current index.
			Invoke ("GoAgain", 1);
		}
	}
	void showrateandshare()
	{
		if (GlobalVariables.mGameState == eGAME_STATE.LevelComplete)
			CheckForRateOrSharePopUp ();
	}
	/// <summary>
	/// In endless mode the argument is not used and the current pattern's station is hidden. In
	/// level mode the argument indexes LevelManager's station list.
	/// </summary>
	private void RequestToHideStationObject(int stationTriggerVal)
	{
		if (GlobalVariables.isEndlessMode) {
			PatternManager.Instance.Patterns[PatternManager.Instance.currentPatternId]
				._stationInfo._StationTrigger.enabled =false;
			PatternManager.Instance.Patterns[PatternManager.
				Instance.currentPatternId]._stationInfo._StationStopPoint
				.SetActive(false);			
			PatternManager.Instance.Patterns[PatternManager.
				Instance.currentPatternId]._stationInfo._StationRoadBlocker
				.SetActive(false);
		}
		else
		{
			LevelManager.Instance._stationCharacterInfo[stationTriggerVal]._StationTrigger.enabled =false;
			LevelManager.Instance._stationCharacterInfo[stationTriggerVal]._StationStopPoint.SetActive(false);			
			LevelManager.Instance._stationCharacterInfo[stationTriggerVal]._StationRoadBlocker.SetActive(false);
		}
	}

	
	/// <summary>
	/// Advances to the next station used by OnStationReached and RequestToHideStationObject. The
	/// message appears after a 3 second delay.
	/// </summary>
	void GoAgain()
	{
		_iCurrentStationIndex++;
		SetWarningText ("Go Ahead for Next Station", Color.red,3);
		Debug.Log ("GoAgain");
	}


	//INTRODUCING THE LEVEL COMPLETE EVENT 
	public void OnLevelCompleted()
	{
		// Stars are saved under GlobalVariables.iCurrentLevel before it is replaced by the stored
		// "CurrentLevel_Playerpref" value on the next line. SetXPandStarsCount, 0.9 seconds later,
		// uses the replaced value.
		calculateStarsAndCoinsGained ();
		GlobalVariables.iCurrentLevel = PlayerPrefs.GetInt ("CurrentLevel_Playerpref");
	
		// The next level is clamped to the total. For example, with 10 levels, completing 4
		// unlocks 5, and completing 10 stays at 10.
		GlobalVariables.iNextLevelToUnlock = GlobalVariables.iCurrentLevel + 1;
		if (GlobalVariables.iNextLevelToUnlock > GlobalVariables.iTotalLevels) {
			GlobalVariables.iNextLevelToUnlock =GlobalVariables.iTotalLevels;
		} 
		// Unlocks progress only forward and never past iTotalLevels unlocked levels.
		if (PlayerPrefs.GetInt (GlobalVariables.sTotalUnlockedLevels) < GlobalVariables.iNextLevelToUnlock
		    && PlayerPrefs.GetInt (GlobalVariables.sTotalUnlockedLevels) < GlobalVariables.iTotalLevels) {
			PlayerPrefs.SetInt (GlobalVariables.sTotalUnlockedLevels, GlobalVariables.iNextLevelToUnlock);
			Debug.Log("Unlocked"+ GlobalVariables.iNextLevelToUnlock);
		}

		EnabledLevelCompletePopUp ();
	}

	void calculateStarsAndCoinsGained()
	{
		// Per-level best stars live under the prefix plus the level number and are only ever
		// raised. For example, stored 1 and now 2 stores 2, while stored 3 and now 2 keeps 3.
		string temp_str = GlobalVariables.sStarsGainedInEachLevel + GlobalVariables.iCurrentLevel.ToString () ;
		int tempStarsGained = PlayerPrefs.GetInt (temp_str);
		if (tempStarsGained < unlockedStars) {
			tempStarsGained = unlockedStars;
			PlayerPrefs.SetInt (temp_str, tempStarsGained);
		}


		// Recomputes the grand total by summing every level's best from 1 to iTotalLevels. Missing
		// keys count as 0.
		int totalStarsGained  = 0;
		for (int i = 1; i <= GlobalVariables.iTotalLevels; i++) {
			temp_str = GlobalVariables.sStarsGainedInEachLevel + i.ToString () ;
			totalStarsGained += PlayerPrefs.GetInt (temp_str);
		}

		PlayerPrefs.SetInt (GlobalVariables.sTotalStarsGained,totalStarsGained);


		int coinsRewards = 0;
		{
			if (unlockedStars == 1) {
				coinsRewards = _scrLevelData.mi_CoinReward1;
			} else if (unlockedStars == 2) {
				coinsRewards = _scrLevelData.mi_CoinReward2;
			} else if (unlockedStars == 3) {
				coinsRewards = _scrLevelData.mi_CoinReward3;
			}
		}

		// The coin payout itself happens in SetXPandStarsCount, 0.9 seconds later.
		coinsCollected = coinsRewards;

		///delay the call..
		Invoke ("SetXPandStarsCount", 0.9f);
	}
	/// <summary>
	/// Fills the level-complete labels and pays out. The XP label shows the XP value followed by "
	/// Km".
	/// </summary>
	void SetXPandStarsCount()
	{
		//Initialization and Assigning Vlaues...
		rewardsToDisplay = 0;
		xpToDisplay = 0;


		//Instaiate the Values For Text..
		_LC_XP1.GetComponent<Text> ().text = string.Empty;
		_LC_XP2.GetComponent<Text> ().text = string.Empty;
		_LC_XP3.GetComponent<Text> ().text = string.Empty;
		_LC_XP.GetComponent<Text> ().text = "0";


		#region // XPGained
		_LC_XP.GetComponent<Text> ().text = string.Empty + mi_XPPoint+" Km";
		#endregion

		#region // Coins Gained
		// A completion with no coin reward, for example 0 stars, is paid as 1000 coins and treated
		// as 2 stars. Both values then feed the stored totals below.
		if (coinsCollected == 0) {
			coinsCollected = 1000;
			unlockedStars = 2;
		}
		_LC_Rewards.GetComponent<Text> ().text = string.Empty +coinsCollected;
		// The delayed call happens 0.9 seconds after calculateStarsAndCoinsGained.
		PlayerPrefs.SetInt ("sTotalCoinsAvaliable",PlayerPrefs.GetInt ("sTotalCoinsAvaliable")+coinsCollected);
		#endregion
		#region // Stars Gained..
		// A second per-level best-stars record under "Player_StarLevel", also only raised.
		if (PlayerPrefs.GetInt("Player_StarLevel" + GlobalVariables.iCurrentLevel) < unlockedStars)
		{
			PlayerPrefs.SetInt("Player_StarLevel" + GlobalVariables.iCurrentLevel,unlockedStars);
		}

		#endregion

		LevelSelectionHandler.FromComplete = true;
	}
	
	
	
	/// <summary>
	/// Star pop-in: the image is enabled and scaled from twice its size down to normal over 0.1
	/// seconds.
	/// </summary>
	void OnStar2_Case2()
	{
		_LC_S2.GetComponent<Image>().enabled = true;
		iTween.ScaleFrom (_LC_S2,iTween.Hash("scale",new Vector3(2f,2f,1f),
		                                     "time",.1f,"delay",0.0f,
		                                     "easetype",iTween.EaseType.linear));

	}
	/// <summary>
	/// Same pop-in for star two, then iTween's oncomplete chains star three on this object.
	/// </summary>
	void OnStar2_Case3()
	{
		_LC_S2.GetComponent<Image>().enabled = true;
		iTween.ScaleFrom (_LC_S2,iTween.Hash("scale",new Vector3(2f,2f,1f),
		                                     "time",.1f,"delay",0.0f,
		                                     "easetype",iTween.EaseType.linear
		                                     ,"oncomplete","OnStar3_Case3","oncompletetarget",this.gameObject));
		
	}
	void OnStar3_Case3()
	{
		_LC_S3.GetComponent<Image>().enabled = true;
		iTween.ScaleFrom (_LC_S3,iTween.Hash("scale",new Vector3(2f,2f,1f),
		                                     "time",.1f,"delay",0.0f,
		                                     "easetype",iTween.EaseType.linear));
		
	}

	
	/// <summary>
	/// The timer grows every frame. Once it reaches 1 second, a speed above 10 and within the limit
	/// earns 5 XP and resets the timer. Otherwise the timer keeps running, so the first qualifying
	/// frame afterwards pays at once. For example, cruising at 30 under a limit of 40 earns about
	/// 300 XP a minute.
	/// </summary>
	void OnUpdatedXPValues()
	{
		
		mf_TimerToCalculateXP += Time.deltaTime;
		
		if (mf_TimerToCalculateXP >= mf_TimerTargetToCalculateXP){
			if (TrainMovementScript.Instance.m_iSpeedLimiterValue >= TrainMovementScript.Instance.m_fTrainSpeed &&
				TrainMovementScript.Instance.m_fTrainSpeed 		   > 10) {
				mf_TimerToCalculateXP = 0;
				mi_XPPoint += 5;
				calculateStarsCountInUpdate ();
			}
		}
	}
	///
	void calculateStarsCountInUpdate(){

		// The XP label is refreshed before the freeze check, so it keeps updating after three
		// stars.
		_XPText.text=string.Empty+mi_XPPoint;



		// Once three stars are reached, the star count is frozen. Later XP losses from the horn or
		// signals no longer lower unlockedStars or GainedXp, though the XP text still updates.
		if(previousStarsCount >= 3){
			return;
		}

		// Highest threshold first. For example, with thresholds 500, 1000 and 1500, an XP of 1200
		// gives 2 stars, and 499 gives 0.
		if(mi_XPPoint >= requiredXP3){
			previousStarsCount = 3;
		}else if(mi_XPPoint >= requiredXP2){
			previousStarsCount = 2;
		}else if(mi_XPPoint >= requiredXP1){
			previousStarsCount = 1;
		}else
			previousStarsCount = 0;

		unlockedStars = previousStarsCount;
		GainedXp = mi_XPPoint;
	}

	int xpToDisplay;
	int rewardsToDisplay;

	#region PopUP settings...
	///Level Complete....
	private void EnabledLevelCompletePopUp()
	{
		// Setting LevelComplete enables that OnButtonClick branch. The ad request runs right after
		// the popup animation starts.
		SetToVisibleLayer (_LevelComplete.transform);
		SetToInVisibleLayer (_GamePlayUI);
		SetToInVisibleLayer (_HUDUI);
		GlobalVariables.mGameState = eGAME_STATE.LevelComplete;
		_LevelComplete.CallAllAnims ();
		ShowAdsOnLevelComplete ();
	}

	/// <summary>
	/// Requests the delayed level-complete ad, then the share and rate dialogs keyed by the stored
	/// level number.
	/// </summary>
	void LevelCompleteAd()
	{
		AdsManager.Instance.SetStatusWithDelay(ReachedPage.LevelComplete, AdsManager.Instance.levelCompleteAdDelay, 0);
		AdsManager.Instance.ShowShareDialog (PlayerPrefs.GetInt("CurrentLevel_Playerpref"));
		AdsManager.Instance.ShowRateDialog (PlayerPrefs.GetInt("CurrentLevel_Playerpref"));
	}

	void LevelFailAd()
	{
		AdsManager.Instance.SetStatusWithDelay(ReachedPage.LevelFail, AdsManager.Instance.levelFailAdDelay, 0);
	}

	void InGameAd()
	{
		AdsManager.Instance.SetStatus(ReachedPage.InGame, 0);
	}

	void LevelFailPre()
	{
	}

	void delaysaves()
	{
	}

	#region Revive
	/// <summary>
	/// Shows the revive offer in place of every gameplay canvas.
	/// </summary>
	void EnableRevivePopup()
	{
		Revive.SetActive (true);
		SetToInVisibleLayer (_GamePlayUI);
		SetToInVisibleLayer (_CatchTrainUI);
		SetToInVisibleLayer (_HUDUI);
		// Cancels any pending invoke of the train's "SaveTrainBogiePositions" while the revive
		// offer is open.
		TrainMovementScript.Instance.CancelInvoke ("SaveTrainBogiePositions");
		LevelFailPre ();
	}

	/// <summary>
	/// Declining the revive shows the fail popup 0.2 seconds later. That method still requires the
	/// state to be LevelFailed.
	/// </summary>
	public void BtnClose()
	{
		Debug.Log ("BtnClose");
		Revive.SetActive (false);
		Invoke ("EnableLevelFailedPopUp", 0.2f);
	}

	/// <summary>
	/// Requests a rewarded video with the full-health resume reward type.
	/// </summary>
	public void BtnRevive()
	{
		Debug.Log ("BtnRevive");
		AdsManager.Instance.ShowRewardedVideo (RewardType.fullhealthresume);
	}

	/// <summary>
	/// Resumes a failed run. It takes back the coins OnLevelFailed banked and destroys any blast
	/// effects on the train's collision handlers. It then either extends the clock, if the run
	/// ended because time was up, or rewinds the train, and returns to GamePlay with all canvases
	/// shown.
	/// </summary>
	public void ReviveOnSuccess()
	{
		SetCameraBasedOnTag (0);
		PlayerPrefs.SetInt ("sTotalCoinsAvaliable",PlayerPrefs.GetInt ("sTotalCoinsAvaliable")-coinsCollected);
		TrainCollisionHandler[] collisionHandlers = TrainMovementScript.Instance.gameObject.GetComponentsInChildren<TrainCollisionHandler> ();
		for (int i = 0; i < collisionHandlers.Length; i++) {
			if (collisionHandlers [i].particleBlast) {
				Destroy (collisionHandlers [i].particleBlast);
			}
		}

		if (mb_isTimeUp) {
			mb_isTimeUp = false;
			GameTimerHandler.Instance.isTimmerUpdate = true;
			// A time-up revive gives half the level duration. For example, a 120 second level
			// resumes with 60 seconds.
			GameTimerHandler.Instance.UpdateTime (_scrLevelData._levelInfo [0]._LevelSec / 2);
		} else {
			TrainMovementScript train = TrainMovementScript.Instance;
			train.OnCollisionEnableLimits ();
			// Rewinds the engine and every compartment to the entry count (3) places from the end
			// of its saved lists, so each list needs at least that many entries.
			train.Engine.transform.localPosition = train.EnginePosition [train.EnginePosition.Count - count];
			train.Engine.transform.localRotation = train.EngineRotation [train.EngineRotation.Count - count];
			for (int i = 0; i < train.compartments.Length; i++) {
				train.compartments [i].pivot.localPosition = train.compartments [i].positions [train.compartments [i].positions.Count - count];
				train.compartments [i].pivot.localRotation = train.compartments [i].rotations [train.compartments [i].rotations.Count - count];
			}
		}

		// Zeroing the slider makes the train start from no acceleration input.
		Instance._gAccelSlider.value = 0f;
		Revive.SetActive (false);
		GlobalVariables.mGameState = eGAME_STATE.GamePlay;
		SetToVisibleLayer (_GamePlayUI);
		SetToVisibleLayer (_CatchTrainUI);
		SetToVisibleLayer (_HUDUI);
		mb_IsBreak = false;
	}
	#endregion

	/// <summary>
	/// Runs only in the LevelFailed state, so a revive that has already returned to GamePlay
	/// cancels it.
	/// </summary>
	private void EnableLevelFailedPopUp()
	{
		if (GlobalVariables.mGameState != eGAME_STATE.LevelFailed)
			return;

		Debug.Log ("EnableLevelFailedPopUp");

		// Updates the train-unlock video button before the popup animates.
		WatchVideoUnlockUpdate ();

		// Three value tweens start 0, 0.5 and 1 second apart. OnUpdateInGame and OnUpdateDistance
		// write coinsCollected and mi_XPPoint rather than the tweened value. OnUpdateTotalCoin
		// writes the tweened total.
		RequestToCounter(_LF_Coins, 0f, 	InGameCoins,			1f,0f,"OnUpdateInGame");
		RequestToCounter(_LF_Distance,0f,InGameDistance,			1f,0.5f,"OnUpdateDistance");
		RequestToCounter(_LF_Coins, 0f,	GameManager.Instance.totalCoins,1f,1f,"OnUpdateTotalCoin");


		InPlayArea = false;

		SetToVisibleLayer (_LevelFailed.transform);
		SetToInVisibleLayer (_GamePlayUI);
		SetToInVisibleLayer (_CatchTrainUI);
		SetToInVisibleLayer (_HUDUI);
		GlobalVariables.mGameState = eGAME_STATE.LevelFailed;
		// ShowAdsOnLevelFailed sets the state back to _ExitState, so the state stays LevelFailed.
		_ExitState = eGAME_STATE.LevelFailed;
		_LevelFailed.CallAllAnims ();

		ShowAdsOnLevelFailed ();

	}

	/// <summary>
	/// Tweens a number from _from to _to. iTween calls the method named by OnUpdateProcess on this
	/// object at each step, and that method decides which label changes.
	/// </summary>
	void RequestToCounter(GameObject textObject,float _from, float _to, float _time, float _delay,string OnUpdateProcess)
	{
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", _from,
			"to", _to,
			"time", _time,
			"delay", _delay,
			"onupdate", OnUpdateProcess,
			"easetype", iTween.EaseType.linear,
			"onupdatetarget", this.gameObject));
	}

	void OnUpdateTotalCoin(int _value)
	{
		_LF_TotalCoins.GetComponent<Text> ().text = "" + _value;
	}
	void OnUpdateDistance(float _value)
	{
		_LF_Distance.GetComponent<Text>().text =""+mi_XPPoint+"Km";
	}
	void OnUpdateInGame(int _value)
	{
		_LF_Coins.GetComponent<Text> ().text = "" + coinsCollected;
	}



	#region PauseClickMethods..
	private void EnablePausePopUp()
	{
		print (this.transform.name + " : " + this.transform.parent);
		_Pause.CallAllAnims ();

		SetToVisibleLayer (_Pause.transform);
		SetToInVisibleLayer (_GamePlayUI);
		// Station acts as a holding state in which no OnButtonClick case responds, until the popup
		// has animated in.
		GlobalVariables.mGameState = eGAME_STATE.Station;
		_ExitState = eGAME_STATE.Pause;
		// After 0.8 seconds, SetDelayOnPause freezes time and switches to Pause through
		// _ExitState.
		Invoke("SetDelayOnPause",0.8f);
	}

	/// <summary>
	/// Shared by the pause and instruction flows. It freezes time and enters whatever state was
	/// left in _ExitState, which is Pause or Instruction.
	/// </summary>
	void SetDelayOnPause()
	{
		Time.timeScale = 0f;
		GlobalVariables.mGameState = _ExitState;
	}
	public void ClosePausePopUp()
	{
		GlobalVariables.mGameState = eGAME_STATE.GamePlay;
		Time.timeScale = 1f;
		// Clears any acceleration input that was held when the game paused.
		_gAccelSlider.value = 0;
		SetToVisibleLayer (_GamePlayUI);
		SetToInVisibleLayer (_Pause.transform);
		_Pause.ReverseAll();
	}
	#endregion

	#region // Button Clicks
	#region // Level Screen Button Events..
	public void OnNextLevelClick()
	{
		GlobalVariables.iCurrentLevel = PlayerPrefs.GetInt ("CurrentLevel_Playerpref");
		// Past the last level it wraps to level 1. The scene load goes through "LoadingPage", with
		// the real target in sSceneToBeLoaded.
		if (GlobalVariables.iCurrentLevel > GlobalVariables.iTotalLevels)
		{
			GlobalVariables.iCurrentLevel = 1;
		}
		print ( " current level : " + GlobalVariables.iCurrentLevel);
		GlobalVariables.sSceneToBeLoaded ="TrainSelectionPage";
		Application.LoadLevel ("LoadingPage");
	}

	public void OnRetryClick()
	{
		// Time.timeScale is global and survives scene loads. Restoring it first keeps a retry from
		// a paused screen from loading into a frozen game.
		Time.timeScale = 1f;
		Application.LoadLevel (Application.loadedLevelName);
	}

	public void OnHomeClick()
	{
		Time.timeScale = 1f;
		Debug.Log ("OnHomeClick");
		GlobalVariables.sSceneToBeLoaded = "MenuScene";
		
		Application.LoadLevel ("Menu");
	}


	public void OnPauseClick()
	{
		EnablePausePopUp ();
	}
	#endregion
	#region // rate
	/// <summary>
	/// Offers the rate popup first. If that did not open, because the player already rated or
	/// declined, the share popup opens instead.
	/// </summary>
	void CheckForRateOrSharePopUp()
	{
		OnShowRatePopUp ();
		if (GlobalVariables.mGameState != eGAME_STATE.Rate)
			OnSharePopUp ();
	}

	void OnShowRatePopUp()
	{
		// Either stored flag set to 1 suppresses the rate popup.
		if (PlayerPrefs.GetInt (GlobalVariables._sRatingString) == 1 ||
			PlayerPrefs.GetInt (GlobalVariables._sRatingCancel) == 1) {
			return;
		}

		SetToVisibleLayer (_RatePopUp.transform);
		SetToInVisibleLayer (_LevelComplete.transform);
		_RatePopUp.CallAllAnims ();
		GlobalVariables.mGameState = eGAME_STATE.Rate;
	}


	/// <summary>
	/// Storing the rated flag hides the rate popup on every later completion. The store page opens
	/// next.
	/// </summary>
	public void OnRateClick()
	{
		PlayerPrefs.SetInt (GlobalVariables._sRatingString,1);

		Application.OpenURL ("market://details?id=com.example.trainsimulator");
		CloseRatePopUp ();
	}

	/// <summary>
	/// Declining is also remembered for good, while Later stores nothing, so the popup returns next
	/// time.
	/// </summary>
	public void OnCancelRateClick()
	{
		PlayerPrefs.SetInt (GlobalVariables._sRatingCancel, 1);
		CloseRatePopUp ();
	}
	public void OnLaterClick()
	{
		CloseRatePopUp ();
	}

	public void CloseRatePopUp()
	{
		print (this.transform.parent + " : " + _LevelComplete.transform.parent);
		SetToVisibleLayer (_LevelComplete.transform);
		SetToInVisibleLayer (_RatePopUp.transform);
		_RatePopUp.ReverseAll ();
		
		GlobalVariables.mGameState = eGAME_STATE.LevelComplete;
	}


	void makedelaypause()
	{
		Time.timeScale = 0f;
	}


	#endregion
	#region // Exit/play on popup ..
	public void CloseExit()
	{
		SetToInVisibleLayer (_ExitPopUp.transform);
		_ExitPopUp.ReverseAll (); 
		InPlayArea = false;
		Time.timeScale = 1f;
		GlobalVariables.mGameState = eGAME_STATE.GamePlay;
	}
	/// <summary>
	/// Resumes time before anything else, because OnLevelFailed schedules its popup with Invoke,
	/// which waits on scaled time. The state is set to LevelFailed before the call so that
	/// OnLevelFailed proceeds.
	/// </summary>
	public void ShowFailRef()
	{
		Time.timeScale=1f;
		SetToInVisibleLayer (_ExitPopUp.transform);
		_ExitPopUp.ReverseAll (); 
		GlobalVariables.mGameState = eGAME_STATE.LevelFailed;
		OnLevelFailed ();
	}

	/// <summary>
	/// Remembers the state under the exit popup so that OnPlayOnClick can restore it.
	/// </summary>
	public void OnExitClick()
	{
		_ExitState = GlobalVariables.mGameState;
		SetToVisibleLayer (_ExitPopUp.transform);
		_ExitPopUp.CallAllAnims ();
	}

	public void OnPlayOnClick()
	{
		SetToInVisibleLayer (_ExitPopUp.transform);
		_ExitPopUp.ReverseAll (); 
		// Only the level-complete and level-failed screens are restored. From any other state the
		// exit popup just closes and the state is left as it was.
		if (_ExitState == eGAME_STATE.LevelComplete) {
			SetToVisibleLayer (_LevelComplete.transform);
			GlobalVariables.mGameState = eGAME_STATE.LevelComplete;

		} else if (_ExitState == eGAME_STATE.LevelFailed) {
			SetToVisibleLayer (_LevelFailed.transform);
			GlobalVariables.mGameState = eGAME_STATE.LevelFailed;
		}

	}
	#endregion
	#region // Share 
	private void OnSharePopUp()
	{
		SetToVisibleLayer (_SharePopUp.transform);
		SetToInVisibleLayer (_LevelComplete.transform);
		_SharePopUp.CallAllAnims ();
		GlobalVariables.mGameState = eGAME_STATE.Share;
	}

	/// <summary>
	/// Sharing from the popup goes straight back to the level-complete screen.
	/// </summary>
	public void OnShareButtonInPopUpClick()
	{
		OnShareCancelClick ();
	}

	public void OnShareCancelClick()
	{
		SetToVisibleLayer (_LevelComplete.transform);
		SetToInVisibleLayer (_SharePopUp.transform); 
		_SharePopUp.ReverseAll ();
		GlobalVariables.mGameState = eGAME_STATE.LevelComplete;
	}

	#endregion


	#endregion
	#region // ADS
	private void ShowAdsOnLevelComplete()
	{
		LevelCompleteAd ();
	}

	private void ShowAdsOnLevelFailed()
	{
		LevelFailAd ();
		// Sets the state back to _ExitState. EnableLevelFailedPopUp sets that to LevelFailed just
		// before this call.
		GlobalVariables.mGameState = _ExitState;
	}

	private void ShowAdsOnGameStart()
	{
		InGameAd ();
	}

	#endregion


	#region // LayerControl..
	/// <summary>
	/// Visibility works by toggling the object's Canvas component, so every object passed in here
	/// must have a Canvas.
	/// </summary>
	void SetToVisibleLayer(Transform _ObjToChangeLayer)
	{
		_ObjToChangeLayer.gameObject.GetComponent<Canvas> ().enabled = true;	
	}
	void SetToInVisibleLayer(Transform _ObjToChangeLayer)
	{
		_ObjToChangeLayer.gameObject.GetComponent<Canvas> ().enabled = false;
	}
	#endregion
	///Level Start Assigning Camera..
	/// When Clicked First Time.

	public void StartGamePlayAfterInitialCameraPos()
	{
		// Called once the doors close at the first station. It shows the driving UI and decides
		// whether this run teaches the tutorial.
		GlobalVariables.mGameState = eGAME_STATE.GamePlay;
		SetToVisibleLayer (_HUDUI);
		SetToVisibleLayer (_GamePlayUI);

		// The tutorial runs only in single-player mode while "Player_TutorialDone" is not 1. In
		// that case the countdown stays stopped until ContinueLevelAfterTutorial starts it.
		if (PlayerPrefs.GetInt ("Player_TutorialDone") != 1 && GlobalVariables.isSinglePlayerMode) {

			ChangeInstructionState (e_INSTRUCTION_STATE.CameraButton);
			IsInstructionAvlaiable = true;
			isTutorialMode = true;
			_TutorialComplete = NewTutorialUI.GetComponent<ButtonAnims>();
			print ("instrucion true");
		} else {
			ChangeInstructionState (e_INSTRUCTION_STATE.NoInstruction);
			IsInstructionAvlaiable = false;
			isTutorialMode = false;
			GameTimerHandler.Instance.isTimmerUpdate = true;
		}

	}

	///Level Start Assigning In Game Door operation..
	/// Enable Door #1 Manually
	/// When Clicked First Time.

	public void DoorAfterInitialCameraPos()
	{
		// Enters StartStation and shows the door buttons, so the first "DoorOpen" begins boarding.
		GlobalVariables.mGameState = eGAME_STATE.StartStation;
		Debug.Log ("DoorAfterInitialCameraPos");
		SetToVisibleLayer (_CatchTrainUI);
	}

	/// <summary>
	/// Every instruction change goes through here. It publishes the state globally, notifies
	/// InstructionHandler if one exists, and derives IsInstructionAvlaiable, which is false only
	/// for NoInstruction.
	/// </summary>
	public void ChangeInstructionState(e_INSTRUCTION_STATE mState)
	{
		GlobalVariables.mInsState = mState;
		if (InstructionHandler.Instance) {
			InstructionHandler.Instance.ChangeInstructionState ();
		}

		if (mState == e_INSTRUCTION_STATE.NoInstruction) {
			IsInstructionAvlaiable = false;
		} else {
			IsInstructionAvlaiable = true;
		}
	}
	public void SetInstructionVisibleOnTrigger (e_INSTRUCTION_STATE _insState)
	{
		// Left and right direction lessons collapse into one ChangeDirection instruction. The side
		// is kept in mInsSubState.
		if (_insState == e_INSTRUCTION_STATE.ChangeDirection_Left ||
			_insState == e_INSTRUCTION_STATE.ChangeDirection_Right) {
			GlobalVariables.mInsSubState = _insState;
			_insState = e_INSTRUCTION_STATE.ChangeDirection;
		}
		_ExitState = eGAME_STATE.Instruction;
		ChangeInstructionState (_insState);
		// 0.2 seconds later, time freezes and the state becomes Instruction, whose OK and Halt
		// buttons resume play.
		Invoke ("SetDelayOnPause", 0.2f);
	}

	/// <summary>
	/// Resumes time only when the next state ends the instructions.
	/// </summary>
	void OnInstructionOkButtonClick(e_INSTRUCTION_STATE mNextState)
	{
		if (mNextState == e_INSTRUCTION_STATE.NoInstruction)
		{
			Time.timeScale = 1f;		
		}
		GlobalVariables.mInsState = mNextState;
		ChangeInstructionState (mNextState);
	}
		
	#region Station Characters

	#region OnCompleteComing..
	/// <summary>
	/// Walks the arriving station's characters to the train doors. In endless mode they come from
	/// the current pattern, otherwise from the station at _iCurrentStationIndex. It returns early
	/// when there are no door points or no characters.
	/// </summary>
	public void OnStationReached()
	{
		//check for which side the station is available...
		//assign Character to each of the door point transform
		GameObject[] doorPoints = null;
		CharacterInfo[] characterInStation = null;

		int len = 0;
		if (GlobalVariables.isEndlessMode)
        {
			characterInStation = PatternManager.Instance.
				Patterns[PatternManager.Instance.currentPatternId]._characterInfo;
			len = PatternManager.Instance.
				Patterns[PatternManager.Instance.currentPatternId]._characterInfo.Length;
        }
		else
        {
			characterInStation = LevelManager.Instance._stationCharacterInfo[_iCurrentStationIndex]._characterInStation;
			len = LevelManager.Instance._stationCharacterInfo[_iCurrentStationIndex]._characterInStation.Length;
		}

		// The door side is decided by mb_IsStationLeftSide for every character at once.
		if (mb_IsStationLeftSide)
		{
			doorPoints = TrainMovementScript.Instance._LeftSideDoorPoints;
		}
		else
		{
			doorPoints = TrainMovementScript.Instance._RightSideDoorPoints;
		}

		if (doorPoints == null || doorPoints.Length == 0 || len == 0)
		{
			return;
		}
		float previousDistance = 0;
		float currentDistance = 0;
		GameObject nearestPoint = null;
		for (int i = 0; i < len; i++)
		{
			//assign to the nearest door point
			GameObject c_obj = characterInStation[i]._Character;
			// Starting at 1000 means a character farther than 1000 units from every door point
			// gets no target and does not move.
			previousDistance = 1000;
			nearestPoint = null;
			for (int j = 0; j < doorPoints.Length; j++)
			{
				GameObject endPoint = doorPoints[j];
				currentDistance = Vector3.Distance(c_obj.transform.position,endPoint.transform.position);
				
				if (currentDistance < previousDistance)
				{
					previousDistance = currentDistance;
					nearestPoint = endPoint;
				}		
				
			}
			if (nearestPoint)
			{
				// Walks at 2 units per second. For example, a door 8 units away takes 4 seconds.
				float time = previousDistance / 2;
				CharacterAnimSelector animSelector = c_obj.GetComponent<CharacterAnimSelector>();
				animSelector.SetAllStateFalse();
				animSelector.walk = true;
				animSelector.NormalWalk = true;
				animSelector._changeState = true;
				iTween.MoveTo(c_obj, iTween.Hash("position", nearestPoint.transform.position, "time", time,
					"delay", 0.1f, "easetype", iTween.EaseType.linear
				   , "orienttopath", true, "oncomplete", "OnTargetComplete", "oncompletetarget", c_obj,
				   "oncompleteparams", c_obj));
			}
		}

		// Characters are deactivated after 3 seconds whether or not they reached a door, so the 4
		// second walk above is cut short.
		GameManager.Instance.isCharaterAnimationEnable = false;
		StartCoroutine(ieRequestToDisableCharacter(characterInStation));

	}
	/// <summary>
	/// Removing each iTween component stops any walk still running before the character is
	/// deactivated.
	/// </summary>
	IEnumerator ieRequestToDisableCharacter(CharacterInfo[] characters)
    {
		yield return new WaitForSeconds(3);
		for (int i = 0; i < characters.Length; i++)
		{
			if (characters[i]._Character.GetComponent<iTween>())
			{
				Destroy(characters[i]._Character.GetComponent<iTween>());
			}
			characters[i]._Character.SetActive(false);
		}
	}

	 /// <summary>
	 /// The walks name the character object as oncompletetarget, so iTween sends this message to
	 /// that object.
	 /// </summary>
	 void OnTargetComplete()
	{
		print("OnTargetComplete");
	}

	void OnStationLeaveTrain()
	{
		Debug.Log ("OnStationLeaveTrain");
		// Passengers getting off stop the countdown.
		GameTimerHandler.Instance.isTimmerUpdate = false;
		LeaveCharacters[] leaveCharacters = null;
		//assign the characters to the door points. but dont lerp
		leaveCharacters = LevelManager.Instance._Characters;
		// Each leaving character is spawned at the door point with its own index, so each side
		// needs at least as many door points as there are leaving characters.
		int len = LevelManager.Instance._Characters.Length;
		if (len == 0)
		{
			return;
		}
		float previousDistance = 0;
		float currentDistance = 0;
		GameObject nearestPoint = null;
		for (int i = 0; i < len; i++)
		{
			bool isLeft = leaveCharacters[i].isLeftSide;
			//assign to the nearest door point
			previousDistance = 1000;
			nearestPoint = null;

			GameObject c_obj;

			{
				GameObject endPoint;
				if (isLeft)
				{
					c_obj = Instantiate(leaveCharacters[i]._Character,
					TrainMovementScript.Instance._LeftSideDoorPoints[i].transform.position,
					 TrainMovementScript.Instance._LeftSideDoorPoints[i].transform.rotation);
					endPoint = LevelManager.Instance._Characters[i]._EndPoint;
				}
				else
				{
					c_obj = Instantiate(leaveCharacters[i]._Character,
					TrainMovementScript.Instance._RightSideDoorPoints[i].transform.position,
					 TrainMovementScript.Instance._RightSideDoorPoints[i].transform.rotation);
					endPoint = LevelManager.Instance._Characters[i]._EndPoint;
				}
				// Each character has a single end point, so the nearest-point check only filters
				// out end points 1000 units or more away. The spawned copies are not deactivated
				// here.
				currentDistance = Vector3.Distance(c_obj.transform.position, endPoint.transform.position);

				if (currentDistance < previousDistance)
				{
					previousDistance = currentDistance;
					nearestPoint = endPoint;
				}

			}
			if (nearestPoint)
			{
				float time = previousDistance / 2;
				CharacterAnimSelector animSelector = c_obj.GetComponent<CharacterAnimSelector>();
				animSelector.walk = true;
				animSelector.NormalWalk = true;
				animSelector._changeState = true;
				iTween.MoveTo(c_obj, iTween.Hash("position", nearestPoint.transform.position, "time", time,
					"delay", 0.0f, "easetype", iTween.EaseType.linear
					, "orienttopath", true, "oncomplete", "OnTargetComplete", "oncompletetarget", c_obj,
					"oncompleteparams", c_obj));
			}
		}
	}

	/// <summary>
	/// Walks boarding characters to the nearest door point on their own side. Each one's hoMove is
	/// killed first so that its own movement stops before the tween starts.
	/// </summary>
	public void OnStationCatchTrain()
	{
		//check for which side the station is available...
		//assign Character to each of the door point transform
		StationCharacter[] characterInStation = null;
		characterInStation = LevelManager.Instance._characterInStation;
		int len = LevelManager.Instance._characterInStation.Length;
		if (len == 0)
		{
			return;
		}
		float previousDistance = 0;
		float currentDistance = 0;
		GameObject nearestPoint = null;
		for (int i = 0; i < len; i++)
		{
			//assign to the nearest door point
			GameObject c_obj = characterInStation[i]._Character;
			bool isLeft = characterInStation[i].isStationObjectOnLeftSide;
			previousDistance = 1000;
			nearestPoint = null;
			// The loop length comes from the left door points but the same index reads the right
			// ones, so the right array must be at least as long.
			for (int j = 0; j < TrainMovementScript.Instance._LeftSideDoorPoints.Length; j++)
			{
				{
					GameObject endPoint;
					if (isLeft)
					{
						endPoint = TrainMovementScript.Instance._LeftSideDoorPoints[j];
					}
					else
					{
						endPoint = TrainMovementScript.Instance._RightSideDoorPoints[j];
					}
					currentDistance = Vector3.Distance(c_obj.transform.position, endPoint.transform.position);

					if (currentDistance < previousDistance)
					{
						previousDistance = currentDistance;
						nearestPoint = endPoint;
					}
				}

			}

			if (nearestPoint)
			{
				float time = previousDistance / 2;
				hoMove h = c_obj.GetComponent<hoMove>();
				h.Kill();
				CharacterAnimSelector animSelector = c_obj.GetComponent<CharacterAnimSelector>();
				animSelector.SetAllStateFalse();
				animSelector.walk = true;
				animSelector.NormalWalk = true;
				animSelector._changeState = true;
				iTween.MoveTo(c_obj, iTween.Hash("position", nearestPoint.transform.position, "time", time,
					"delay", 0.1f, "easetype", iTween.EaseType.linear
				  , "orienttopath", true, "oncomplete", "OnTargetComplete", "oncompletetarget", c_obj,
				  "oncompleteparams", c_obj));
			}
		}

		GameManager.Instance.isCharaterAnimationEnable = false;
		StartCoroutine(ieRequestToDisableStationCharacter(characterInStation));

		
	}
	/// <summary>
	/// Same cleanup as ieRequestToDisableCharacter, for boarding characters.
	/// </summary>
	IEnumerator ieRequestToDisableStationCharacter(StationCharacter[] characters)
	{
		yield return new WaitForSeconds(3);
		for (int i = 0; i < characters.Length; i++)
		{
			if (characters[i]._Character.GetComponent<iTween>())
			{
				Destroy(characters[i]._Character.GetComponent<iTween>());
			}
			characters[i]._Character.SetActive(false);

		}

	}

	#endregion

	#endregion
	#endregion
}
