/*
 * Plays the game's sounds from its AudioSource fields and keeps the global volume in step with a
 * stored on/off flag. The flag is applied at Start and again on each toggle.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

	private static SoundController _instance = null;

	public static SoundController Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(SoundController)) as SoundController;
			return _instance;
		}
	}

	public AudioSource _TrainCrowd;
	public AudioSource _TrainIdle;
	public AudioSource _TrainSlow;
	public AudioSource _TrainFast;
	public AudioSource _ButtonClick;
	public AudioSource _LevelComplete;
	public AudioSource _LevelFailed;

	void Start()
	{
		ApplySoundState ();
	}

	public void playTrainCrowd()
	{
		_TrainCrowd.Play ();
	}

	public void playTrainidle()
	{
		PlayEngine (_TrainIdle);
	}

	public void TrainSlowSound()
	{
		PlayEngine (_TrainSlow);
	}

	public void TrainFastSound()
	{
		PlayEngine (_TrainFast);
	}

	public void OnButtonClick()
	{
		_ButtonClick.Play ();
	}

	public void PlayLevelComplete()
	{
		_LevelComplete.Play ();
	}

	public void PlayLevelFailed()
	{
		_LevelFailed.Play ();
	}

	// The stored sound state is 0 for on and 1 for off.
	public void ChangeSoundState()
	{
		// Flips 0 to 1 or 1 to 0. A missing key reads as 0, so sound starts on.
		PlayerPrefs.SetInt (GlobalVariables.sSoundsString, 1 - PlayerPrefs.GetInt (GlobalVariables.sSoundsString));
		ApplySoundState ();
	}

	void ApplySoundState()
	{
		// Volume is 1 when the flag is 0 and 0 when it is 1; this mutes every source at once
		// without stopping any of them.
		AudioListener.volume = 1 - PlayerPrefs.GetInt (GlobalVariables.sSoundsString);
	}

	// One engine sound plays at a time.
	void PlayEngine(AudioSource engineSound)
	{
		_TrainIdle.Stop ();
		_TrainSlow.Stop ();
		_TrainFast.Stop ();
		engineSound.Play ();
	}
}
