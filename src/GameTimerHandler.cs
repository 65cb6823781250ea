/*
 * UpdateTime loads a number of seconds and shows it. While isTimmerUpdate is set, Update counts
 * down by the frame time; when the count reaches zero it stops, marks time up, sets the failed
 * state and calls OnLevelFailed.
 */
using UnityEngine;
using UnityEngine.UI;

// The level timer, on its HUD text.
public class GameTimerHandler : MonoBehaviour {

	private static GameTimerHandler _instance = null;

	public static GameTimerHandler Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(GameTimerHandler)) as GameTimerHandler;
			return _instance;
		}
	}

	[HideInInspector]
	public bool isTimmerUpdate;
	float mf_TimeLeft;

	public void UpdateTime(float seconds)
	{
		mf_TimeLeft = seconds;
		ShowTime ();
	}

	void Update()
	{
		if (!isTimmerUpdate || mf_TimeLeft <= 0)
			return;
		mf_TimeLeft -= Time.deltaTime;
		ShowTime ();
		if (mf_TimeLeft <= 0) {
			isTimmerUpdate = false;
			GamePlayManager.Instance.mb_isTimeUp = true;
			GlobalVariables.mGameState = eGAME_STATE.LevelFailed;
			GamePlayManager.Instance.OnLevelFailed ();
		}
	}

	void ShowTime()
	{
		// The count rounds up: 65.2 s shows 1:06, and 0.01 s shows 0:01.
		int seconds = (int)System.Math.Ceiling (System.Math.Max (mf_TimeLeft, 0));
		GetComponent<Text> ().text = seconds / 60 + ":" + (seconds % 60).ToString ("00");
	}
}
