/*
 * Holds the two door buttons of the catch-or-leave screen, found on first use through Instance.
 */
using UnityEngine;

public class CatchTrainHandler : MonoBehaviour {

	private static CatchTrainHandler _instance = null;

	public static CatchTrainHandler Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(CatchTrainHandler)) as CatchTrainHandler;
			return _instance;
		}
	}

	// The door buttons: [0] opens, [1] closes.
	public GameObject[] btnDoor;
}
