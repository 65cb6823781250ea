using UnityEngine;
using UnityEngine.UI;

// The HUD's progress bar: the train's share of the way from the level's start to its end.
public class PointerHandler : MonoBehaviour {

	private static PointerHandler _instance = null;

	public static PointerHandler Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(PointerHandler)) as PointerHandler;
			return _instance;
		}
	}

	public Transform _LevelStart;
	public Transform _LevelEnd;

	public void UpdateToProcess()
	{
		Vector3 train = TrainMovementScript.Instance.Engine.transform.position;
		GetComponent<Slider> ().value = 1 - Vector3.Distance (train, _LevelEnd.position) / Vector3.Distance (_LevelStart.position, _LevelEnd.position);
	}
}
