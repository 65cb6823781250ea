/*
 * Reacts only to triggers tagged Obstacle during play: spawns the blast at the engine, sets drag
 * 100 to halt the train, then fails the level.
 */
using UnityEngine;

public class TrainCollisionHandler : MonoBehaviour {

	public GameObject _BlastPrefab;
	[HideInInspector]
	public GameObject particleBlast;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag != "Obstacle" || GlobalVariables.mGameState != eGAME_STATE.GamePlay)
			return;
		particleBlast = Instantiate (_BlastPrefab, transform.position, transform.rotation);
		TrainMovementScript.Instance.RequestToRigiDrag (100);
		GlobalVariables.mGameState = eGAME_STATE.LevelFailed;
		GamePlayManager.Instance.OnLevelFailed ();
	}
}
