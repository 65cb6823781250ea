/*
 * Shows only the tutorial panel for the current step. On the ChangeDirection step it uses
 * mInsSubState, so the Left or Right panel shows.
 */
using UnityEngine;

public class InstructionHandler : MonoBehaviour {

	private static InstructionHandler _instance = null;

	public static InstructionHandler Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType (typeof(InstructionHandler)) as InstructionHandler;
			return _instance;
		}
	}

	// One panel an instruction, named after its e_INSTRUCTION_STATE.
	public GameObject[] _InstructionPanels;

	public void ChangeInstructionState()
	{
		e_INSTRUCTION_STATE state = GlobalVariables.mInsState;
		if (state == e_INSTRUCTION_STATE.ChangeDirection)
			state = GlobalVariables.mInsSubState;
		foreach (GameObject panel in _InstructionPanels) {
			// A state with no panel of its name, such as NoInstruction, hides every panel.
			panel.SetActive (panel.name == state.ToString ());
		}
	}
}
