/*
 * Per-level entries plus three XP thresholds and three coin rewards.
 */
using UnityEngine;

public class LevelData : MonoBehaviour {

	public LevelInfo[] _levelInfo;

	[Space (10)]
	public int mi_XPRequired1;
	public int mi_XPRequired2;
	public int mi_XPRequired3;

	[Space (10)]
	public int mi_CoinReward1;
	public int mi_CoinReward2;
	public int mi_CoinReward3;
}
