using UnityEngine;

public class PatternManager : MonoBehaviour {

	private static PatternManager _instance = null;

	public static PatternManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(PatternManager)) as PatternManager;
			return _instance;
		}
	}

	public PatternInfo[] Patterns;
	public Material[] skyboxes;
	public GameObject[] lights;
	public int currentPatternId;
	public int nextPatternId;

	// The pattern's weather is hidden while the train is in a tunnel.
	public void RequestToEnableEffect(int patternId, bool isOnTunnel)
	{
		Patterns [patternId]._weatherEffect.SetActive (!isOnTunnel);
	}
}
