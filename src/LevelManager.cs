/*
 * Holds the level's stations, waiting and leaving passengers and junctions, which other scripts
 * reach through Instance, found on first use.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

	private static LevelManager _instance = null;

	public static LevelManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(LevelManager)) as LevelManager;
			return _instance;
		}
	}

	public StationCharacterInfo[] _stationCharacterInfo;
	public LeaveCharacters[] _Characters;
	public StationCharacter[] _characterInStation;
	public TrackChangeInfo[] _scrTrackChange;
}
