using UnityEngine;

public class LevelEnabler : MonoBehaviour {

	// 1 drives forward, -1 in a reverse level.
	public static int TrainDirection = 1;
	public static bool ReverseDone;

	public bool _IsReverseLevel;

	void Start()
	{
		TrainDirection = _IsReverseLevel ? -1 : 1;
		ReverseDone = false;
	}
}
