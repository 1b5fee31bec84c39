/*
 * Shows a rewarded ad only when at least four hours have passed since the currency manager's last
 * recorded watch, and an interstitial on every third game over. Both use whichever provider the
 * currency manager names, and any other provider shows nothing. Both providers' completion
 * callbacks lead to AdWatchSuccess: Unity Ads only when the result is Finished, Chartboost
 * whenever its rewarded-video event fires.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using ChartboostSDK;

/// <summary>
/// Rewarded ads through the provider the currency data names, and interstitials at game overs.
/// </summary>
public class AdsManager : BaseManager
{
	// a rewarded ad again four hours after the last one, an interstitial every third game over
	private const double HOURS_BETWEEN_REWARDED_ADS = 4;
	private const int GAME_OVERS_BETWEEN_INTERSTITIALS = 3;

	private const string REWARDED_PLACEMENT = "rewardedVideo";
	private const string INTERSTITIAL_PLACEMENT = "video";

	public static event Action AdWatchSuccess;

	private int gameOversCount;

	public override void Init()
	{
		// Chartboost completions are only passed on after Init has added this handler.
		Chartboost.didCompleteRewardedVideo += OnChartboostRewardedVideo;

		Initialized = true;
	}

	public bool ShouldShowAds()
	{
		DateTime lastWatch = ServicesFramework.GetInstance().GetCurrencyManager().GetLastTimeWatchedAd();
		// Uses local time; for example, a last watch 3.5 hours ago gives 3.5 < 4, so no ad is
		// shown.
		return DateTime.Now.Subtract(lastWatch).TotalHours >= HOURS_BETWEEN_REWARDED_ADS;
	}

	public void ShowRewardedAd()
	{
		if (!ShouldShowAds())
		{
			return;
		}

		switch (ServicesFramework.GetInstance().GetCurrencyManager().GetAdProvider())
		{
			case AdProvider.UnityAds:
				ShowOptions options = new ShowOptions();
				options.resultCallback = OnUnityAdsResult;
				Advertisement.Show(REWARDED_PLACEMENT, options);
				break;
			case AdProvider.Chartboost:
				Chartboost.showRewardedVideo(CBLocation.Default);
				break;
		}
	}

	public void HandleAds()
	{
		gameOversCount++;

		// The counter starts at 0 and lives only in this instance, so the 3rd, 6th and 9th calls
		// show an interstitial.
		if (gameOversCount % GAME_OVERS_BETWEEN_INTERSTITIALS != 0)
		{
			return;
		}

		switch (ServicesFramework.GetInstance().GetCurrencyManager().GetAdProvider())
		{
			case AdProvider.UnityAds:
				Advertisement.Show(INTERSTITIAL_PLACEMENT, new ShowOptions());
				break;
			case AdProvider.Chartboost:
				Chartboost.showInterstitial(CBLocation.Default);
				break;
		}
	}

	private void OnUnityAdsResult(ShowResult result)
	{
		if (result == ShowResult.Finished)
		{
			OnRewardedAdWatched();
		}
	}

	private void OnChartboostRewardedVideo(CBLocation location, int reward)
	{
		OnRewardedAdWatched();
	}

	private void OnRewardedAdWatched()
	{
		if (AdWatchSuccess != null)
		{
			AdWatchSuccess();
		}
	}
}
