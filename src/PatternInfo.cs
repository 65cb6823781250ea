using UnityEngine;

// One endless pattern: its junctions, its station and the passengers waiting there, its weather.
[System.Serializable]
public class PatternInfo {
	public TrackChangeInfo[] _scrTrackChange;
	public StationCharacterInfo _stationInfo;
	public CharacterInfo[] _characterInfo;
	public GameObject _weatherEffect;
}
