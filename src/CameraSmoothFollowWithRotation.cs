/*
 * Flies the camera to the train's full view at start, then hands control to
 * GamePlayManager.DoorAfterInitialCameraPos. After that it either follows the target picked from
 * mCameraMode, or stays at a fixed point through SetCameraToStatic, which clears the target so
 * LateUpdate stops moving it.
 */
using UnityEngine;

public class CameraSmoothFollowWithRotation : MonoBehaviour {

	private static CameraSmoothFollowWithRotation _instance = null;

	public static CameraSmoothFollowWithRotation Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(CameraSmoothFollowWithRotation)) as CameraSmoothFollowWithRotation;
			return _instance;
		}
	}

	// A target for each e_CAMERA_MODE from FreeHandView to CrashView.
	public Transform[] _ViewTargets;
	public float _IntroTime = 3f;
	public float _Smoothness = 5f;
	Transform _target;

	// The intro moves the camera to the train, then the level goes to the start station.
	void Start()
	{
		iTween.MoveTo (gameObject, iTween.Hash ("position", _ViewTargets [(int)e_CAMERA_MODE.TrainFullView].position,
			"time", _IntroTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnIntroComplete"));
	}

	void OnIntroComplete()
	{
		GamePlayManager.Instance.DoorAfterInitialCameraPos ();
	}

	public void SetTargetForCameraToFollow()
	{
		_target = _ViewTargets [(int)GlobalVariables.mCameraMode];
	}

	public void SetCameraToStatic(e_CAMERA_MODE cameraMode)
	{
		GlobalVariables.mCameraMode = cameraMode;
		_target = null;
		// OnPlaceView has no entry in _ViewTargets, so its point comes from GamePlayManager.
		Transform point = cameraMode == e_CAMERA_MODE.OnPlaceView ? GamePlayManager.Instance._currentTraget : _ViewTargets [(int)cameraMode];
		transform.position = point.position;
		transform.rotation = point.rotation;
	}

	void LateUpdate()
	{
		if (!_target)
			return;
		// With Smoothness 5 and a 0.05 s frame, the camera closes 5 × 0.05 = 0.25 of the remaining
		// gap each frame.
		transform.position = Vector3.Lerp (transform.position, _target.position, _Smoothness * Time.deltaTime);
		transform.rotation = _target.rotation;
	}
}
