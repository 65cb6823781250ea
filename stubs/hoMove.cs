// Small working replacement of the hoMove waypoint mover: it walks its object from waypoint to waypoint,
// round and round, at a steady speed on scaled time, until Kill stops it.
using UnityEngine;

public class hoMove : MonoBehaviour {
	public Transform[] waypoints;
	public float speed = 1f;
	int current;

	void Update ()
	{
		Vector3 target = waypoints [current].position;
		float distance = Vector3.Distance (transform.position, target);
		float step = speed * Time.deltaTime;
		if (distance <= step) {
			transform.position = target;
			current = (current + 1) % waypoints.Length;
		} else {
			transform.position = Vector3.Lerp (transform.position, target, step / distance);
		}
	}

	public void Kill ()
	{
		enabled = false;
	}
}
