/*
 * Drives the train along local z. During play, unless braking, each Update adds throttle times
 * acceleration, damps the speed by the drag and clamps it. It then moves the engine and every
 * compartment pivot by the same step, signed by LevelEnabler.TrainDirection. A repeating invoke
 * records all their poses every 0.4 s. OnCollisionEnableLimits zeroes speed and drag and registers
 * that recording again.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainMovementScript : MonoBehaviour {

	private static TrainMovementScript _instance = null;

	public static TrainMovementScript Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(TrainMovementScript)) as TrainMovementScript;
			return _instance;
		}
	}

	public GameObject Engine;
	public Compartment[] compartments;
	public GameObject[] _LeftSideDoorPoints;
	public GameObject[] _RightSideDoorPoints;
	public GameObject[] _Doors;
	public GameObject[] _HeadLights;

	[Space (10)]
	public int m_iSpeedLimiterValue = 60;
	public float m_fTopSpeed = 120f;
	// km/h a second at full throttle or full brake
	public float m_fAcceleration = 20f;

	[HideInInspector]
	public List<Vector3> EnginePosition = new List<Vector3> ();
	[HideInInspector]
	public List<Quaternion> EngineRotation = new List<Quaternion> ();

	float m_fSpeed;
	float m_fDrag;

	// The speed in whole km/h.
	public float m_fTrainSpeed
	{
		// Truncates, so 59.9 km/h reads as 59.
		get { return (int)m_fSpeed; }
	}

	void Start()
	{
		InvokeRepeating ("SaveTrainBogiePositions", 0.4f, 0.4f);
	}

	void Update()
	{
		if (GlobalVariables.mGameState == eGAME_STATE.GamePlay && !GamePlayManager.Instance.mb_IsBreak) {
			// With f_DiffInSpeed 1 and 20 km/h per second, a 0.05 s frame adds 1 km/h.
			m_fSpeed += GamePlayManager.Instance.f_DiffInSpeed * m_fAcceleration * Time.deltaTime;
		}
		// The drag works as a rigidbody's does: 100 stops the train at once, 0 leaves it rolling.
		m_fSpeed *= 1 - System.Math.Min (m_fDrag * Time.deltaTime, 1);
		// Drag 100 in a 0.05 s frame gives 1 - min(5, 1) = 0. The clamp keeps the speed within 0
		// to 120 even when the added term is negative.
		m_fSpeed = System.Math.Clamp (m_fSpeed, 0, m_fTopSpeed);

		// Dividing km/h by 3.6 gives m/s: 72 km/h over a 0.05 s frame moves 1 unit.
		Vector3 step = new Vector3 (0, 0, m_fSpeed / 3.6f * Time.deltaTime * LevelEnabler.TrainDirection);
		Engine.transform.localPosition += step;
		foreach (Compartment compartment in compartments) {
			compartment.pivot.localPosition += step;
		}
	}

	public void RequestToRigiDrag(float drag)
	{
		m_fDrag = drag;
	}

	public void SetLights(bool isOn)
	{
		SetAll (_HeadLights, isOn);
	}

	public void OpenDoor()
	{
		SetAll (_Doors, false);
	}

	public void CloseDoor()
	{
		SetAll (_Doors, true);
	}

	static void SetAll(GameObject[] objects, bool isActive)
	{
		foreach (GameObject obj in objects) {
			obj.SetActive (isActive);
		}
	}

	// Recorded a few times a second, so that a revive can set the train back.
	void SaveTrainBogiePositions()
	{
		EnginePosition.Add (Engine.transform.localPosition);
		EngineRotation.Add (Engine.transform.localRotation);
		foreach (Compartment compartment in compartments) {
			compartment.positions.Add (compartment.pivot.localPosition);
			compartment.rotations.Add (compartment.pivot.localRotation);
		}
	}

	public void OnCollisionEnableLimits()
	{
		m_fSpeed = 0;
		m_fDrag = 0;
		InvokeRepeating ("SaveTrainBogiePositions", 0.4f, 0.4f);
	}
}
