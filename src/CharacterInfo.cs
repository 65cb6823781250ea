/*
 * Serializable holder for one character's scene object.
 */
using UnityEngine;

[System.Serializable]
public class CharacterInfo {
	public GameObject _Character;
}
