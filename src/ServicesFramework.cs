using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The services bootstrap: one instance, kept across scenes, that creates and initialises the
/// managers once every object of its scene has woken.
/// </summary>
public class ServicesFramework : MonoBehaviour
{
	protected static ServicesFramework instance;
	protected static bool servicesInitialized;

	public static event Action OnServicesInitialized;

	protected UISchemeManager uiSchemeManager;
	protected CurrencyManager currencyManager;
	protected DailyRewardsManager dailyRewardsManager;
	protected AdsManager adsManager;
	protected GooglePlayServicesManager googlePlayServicesManager;
	protected AchievementsManager achievementsManager;
	protected FacebookManager facebookManager;
	protected TwitterManager twitterManager;
	protected IAPManager iapManager;

	public static ServicesFramework GetInstance()
	{
		return instance;
	}

	public static bool AreServicesInitialized()
	{
		return servicesInitialized;
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start()
	{
		BatterySaverModel.CheckBatterySaver();

		uiSchemeManager = new UISchemeManager();
		currencyManager = new CurrencyManager();
		dailyRewardsManager = new DailyRewardsManager();
		adsManager = new AdsManager();
		achievementsManager = new AchievementsManager();
		googlePlayServicesManager = new GooglePlayServicesManager();
		facebookManager = new FacebookManager();
		twitterManager = new TwitterManager();
		iapManager = new IAPManager();

		// Achievements are listed before sign-in, which drops the finished ones.
		BaseManager[] managers = { uiSchemeManager, currencyManager, dailyRewardsManager, adsManager, achievementsManager,
			googlePlayServicesManager, facebookManager, twitterManager, iapManager };
		foreach (BaseManager manager in managers)
		{
			manager.Init();
		}

		// The services are announced once the first connectivity check has answered, so that
		// those that need the network know whether it is there.
		while (!ConnectivityManager.GetInstance().ConnectionChecked)
		{
			yield return null;
		}

		servicesInitialized = true;

		if (OnServicesInitialized != null)
		{
			OnServicesInitialized();
		}
	}

	public UISchemeManager GetUISchemeManager()
	{
		return uiSchemeManager;
	}

	public CurrencyManager GetCurrencyManager()
	{
		return currencyManager;
	}

	public DailyRewardsManager GetDailyRewardsManager()
	{
		return dailyRewardsManager;
	}

	public AdsManager GetAdsManager()
	{
		return adsManager;
	}

	public GooglePlayServicesManager GetGooglePlayServicesManager()
	{
		return googlePlayServicesManager;
	}

	public AchievementsManager GetAchievementsManager()
	{
		return achievementsManager;
	}

	public FacebookManager GetFacebookManager()
	{
		return facebookManager;
	}

	public TwitterManager GetTwitterManager()
	{
		return twitterManager;
	}

	public IAPManager GetIAPManager()
	{
		return iapManager;
	}
}
