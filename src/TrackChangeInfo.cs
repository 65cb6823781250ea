/// <summary>
/// Wraps one junction's TrackChanger for the level and pattern lists.
/// </summary>
[System.Serializable]
public class TrackChangeInfo {
	public TrackChanger trackChanger;
}
