/*
 * A compartment's pivot, moved with the engine, and its recorded positions and rotations.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Compartment {
	public Transform pivot;
	[HideInInspector]
	public List<Vector3> positions = new List<Vector3> ();
	[HideInInspector]
	public List<Quaternion> rotations = new List<Quaternion> ();
}
