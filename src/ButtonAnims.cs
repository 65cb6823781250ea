/*
 * Saves each button's scale before iTween grows it in from zero, with buttons 0.1 s apart, so
 * ReverseAll can remove the tweens and restore those scales.
 */
using UnityEngine;
using UnityEngine.UI;

// A pop-up's buttons: CallAllAnims pops them in, ReverseAll puts them back as they were.
public class ButtonAnims : MonoBehaviour {

	Button[] _buttons;
	Vector3[] _scales;

	public void CallAllAnims()
	{
		gameObject.SetActive (true);
		// Undoing a previous run first means a half-grown scale is never saved as the true one.
		ReverseAll ();
		_buttons = GetComponentsInChildren<Button> ();
		_scales = new Vector3[_buttons.Length];
		for (int i = 0; i < _buttons.Length; i++) {
			_scales [i] = _buttons [i].transform.localScale;
			iTween.ScaleFrom (_buttons [i].gameObject, iTween.Hash ("scale", Vector3.zero, "time", 0.3f,
				"delay", 0.1f * i, "easetype", iTween.EaseType.linear));
		}
	}

	public void ReverseAll()
	{
		if (_buttons == null)
			return;
		for (int i = 0; i < _buttons.Length; i++) {
			Destroy (_buttons [i].GetComponent<iTween> ());
			_buttons [i].transform.localScale = _scales [i];
		}
	}
}
