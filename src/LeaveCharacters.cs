using UnityEngine;

// A passenger who leaves the train: _Character is the prefab that steps out at a door of its side.
[System.Serializable]
public class LeaveCharacters : CharacterInfo {
	public bool isLeftSide;
	public GameObject _EndPoint;
}
