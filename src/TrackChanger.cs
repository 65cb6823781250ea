using UnityEngine;

// A junction. Its child 0 is the arrow that shows the switch to come.
public class TrackChanger : MonoBehaviour {

	public GameObject _CurrentRail;
	public GameObject _OtherRail;

	public void OnChangeTrackClick()
	{
		_CurrentRail.SetActive (false);
		_OtherRail.SetActive (true);
	}
}
