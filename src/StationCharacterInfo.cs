/*
 * A station's trigger, stop point, road blocker and waiting passengers.
 */
using UnityEngine;

[System.Serializable]
public class StationCharacterInfo {
	public Collider _StationTrigger;
	public GameObject _StationStopPoint;
	public GameObject _StationRoadBlocker;
	public CharacterInfo[] _characterInStation;
}
