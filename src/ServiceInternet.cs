/// <summary>
/// Lists six internet services, with fixed values zero to five, from IAP through Rating.
/// </summary>
public enum ServiceInternet {
	IAP			= 0,
	Facebook	= 1,
	Twitter		= 2,
	Ads			= 3,
	Leaderboards= 4,
	Rating		= 5,
}
