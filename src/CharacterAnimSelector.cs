/*
 * Callers set walk and NormalWalk and raise _changeState; the next Update copies both flags into
 * the Animator once.
 */
using UnityEngine;

public class CharacterAnimSelector : MonoBehaviour {

	[HideInInspector]
	public bool walk;
	[HideInInspector]
	public bool NormalWalk;
	[HideInInspector]
	public bool _changeState;

	public void SetAllStateFalse()
	{
		walk = false;
		NormalWalk = false;
	}

	void Update()
	{
		if (!_changeState)
			return;
		Animator animator = GetComponent<Animator> ();
		animator.SetBool ("walk", walk);
		animator.SetBool ("NormalWalk", NormalWalk);
		_changeState = false;
	}
}
