/// <summary>
/// Outbound marketing destinations, including store pages and their market variants.
/// </summary>
public enum MarketingLink {
	Facebook				= 0,
	GooglePlay 				= 1,
	GooglePlay_Market		= 2,
	AppStore				= 3,
	AppStore_Market			= 4,
}
