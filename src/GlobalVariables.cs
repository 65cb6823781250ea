/*
 * Game-wide state held in static fields: the game state, camera mode and tutorial step that the
 * scripts read and set, the mode flags and level numbers, and the PlayerPrefs key names. Other
 * code matches these enums by name or by number, so renaming or reordering their values changes
 * which panel or target is chosen.
 */
using UnityEngine;

public enum eGAME_STATE { StartStation, GamePlay, Instruction, Pause, Station, MiddleStation, LastStation, LevelComplete, LevelFailed, Rate, Share }
/// <summary>
/// For ChangeDirection, InstructionHandler shows mInsSubState in its place.
/// </summary>
public enum e_INSTRUCTION_STATE { NoInstruction, CameraButton, CameraFreeHandMode, CameraDriverMode, TimeForLevels, SpeedLimit, Speed, XpPoints, Accelration, Break, Horn, ChangeDirection, ChangeDirection_Left, ChangeDirection_Right }
/// <summary>
/// FreeHandView to CrashView are indices 0 to 4 into the camera's _ViewTargets.
/// </summary>
public enum e_CAMERA_MODE { FreeHandView, FrontView, TrainFullView, StationView, CrashView, OnPlaceView }
public enum eCURRENT_SCENE { GamePlay }
public enum eDIRECTION_TO_CHANGE { None, Left, Right }

public class GlobalVariables {

	public static eCURRENT_SCENE mCurrentScene;
	public static eGAME_STATE mGameState;
	public static e_CAMERA_MODE mCameraMode;
	public static e_INSTRUCTION_STATE mInsState;
	// The tutorial's camera step starts on its free-hand part.
	public static e_INSTRUCTION_STATE mInsSubState = e_INSTRUCTION_STATE.CameraFreeHandMode;

	public static bool isEndlessMode;
	public static bool isSinglePlayerMode = true;
	public static int iCurrentLevel;
	public static int iNextLevelToUnlock;
	public static int iTotalLevels = 30;
	public static int i_CurrentTrainSelected;
	public static string sSceneToBeLoaded;

	//PlayerPrefs keys
	public const string sTotalUnlockedLevels = "TotalUnlockedLevels";
	public const string sStarsGainedInEachLevel = "Player_StarLevel";
	public const string sTotalStarsGained = "TotalStarsGained";
	public const string sSoundsString = "SoundOff";
	public const string VideoToUnlock = "VideoToUnlock";
	public const string _sRatingString = "Rated";
	public const string _sRatingCancel = "RateCancelled";
}
