using UnityEngine;

public class GameManager : MonoBehaviour {

	private static GameManager _instance = null;

	public static GameManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(GameManager)) as GameManager;
			return _instance;
		}
	}

	[HideInInspector]
	public int totalCoins;
	[HideInInspector]
	public bool isCharaterAnimationEnable = true;

	void Start()
	{
		totalCoins = PlayerPrefs.GetInt ("totalCoins");
		// One digit a train: the videos still to watch to unlock it.
		if (!PlayerPrefs.HasKey (GlobalVariables.VideoToUnlock))
			PlayerPrefs.SetString (GlobalVariables.VideoToUnlock, "0333");
	}
}
