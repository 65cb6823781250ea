// Plain stand-ins of the outside ad, billing and Facebook services: each prints what it was asked. A
// rewarded video plays to its end at once and hands its reward on; a purchase always answers unpaid.
using UnityEngine;

public enum RewardType { coins200, unlockTrain, fullhealthresume }
public enum ReachedPage { InGame, LevelComplete, LevelFail }

public class AdsManager {
	public static readonly AdsManager Instance = new AdsManager ();
	public float levelCompleteAdDelay = 1f;
	public float levelFailAdDelay = 1f;

	public void SetStatus (ReachedPage page, int index)
	{
		Debug.Log ("Ads: " + page);
	}

	public void SetStatusWithDelay (ReachedPage page, float delay, int index)
	{
		Debug.Log ("Ads: " + page + " after " + delay + " s");
	}

	public void ShowShareDialog (int level)
	{
		Debug.Log ("Ads: share dialog, level " + level);
	}

	public void ShowRateDialog (int level)
	{
		Debug.Log ("Ads: rate dialog, level " + level);
	}

	public void ShowMoreGames ()
	{
		Debug.Log ("Ads: more games");
	}

	public void RateGame ()
	{
		Debug.Log ("Ads: rate the game");
	}

	public void ShowRewardedVideo (RewardType reward)
	{
		Debug.Log ("Ads: rewarded video watched, reward " + reward);
		if (reward == RewardType.fullhealthresume)
			GamePlayManager.Instance.ReviveOnSuccess ();
	}
}

public class Purchaser {
	public static readonly Purchaser Instance = new Purchaser ();

	public void BuyProductID (int productIndex)
	{
		Debug.Log ("Purchaser: product " + productIndex + " not paid");
	}
}

public class FacebookHandler {
	public static readonly FacebookHandler Instance = new FacebookHandler ();

	public void Share ()
	{
		Debug.Log ("Facebook: share");
	}
}
