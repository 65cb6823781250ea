using UnityEngine;

public class LevelSelectionHandler : MonoBehaviour {

	// True when the level selection is opened from a completed level.
	public static bool FromComplete;
}
