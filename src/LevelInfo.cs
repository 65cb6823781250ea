/// <summary>
/// A level's number, its time in seconds and its stop count.
/// </summary>
[System.Serializable]
public class LevelInfo {
	public int _LevelNo;
	public int _LevelSec;
	public int _LevelStop;
}
