/// <summary>
/// A waiting passenger plus the side its station object is on.
/// </summary>
[System.Serializable]
public class StationCharacter : CharacterInfo {
	public bool isStationObjectOnLeftSide;
}
