// Plain stand-ins for the outside services the game names (not those services): native
// utilities, network events and sharing; ads that show nothing and report the ad as watched to
// the end; in-app purchases that initialise and sell nothing. Each prints what it would open.
using System;
using UnityEngine.Purchasing;

namespace VoxelBusters.NativePlugins
{
	public delegate void NetworkConnectivityChanged(bool isConnected);

	public static class NetworkConnectivity
	{
		public static event NetworkConnectivityChanged NetworkConnectivityChangedEvent;

		internal static void Raise(bool isConnected) { NetworkConnectivityChangedEvent?.Invoke(isConnected); }
	}

	public enum eShareResult { CLOSED = 0, COMPLETED = 1 }

	public static class NPBinding
	{
		public static class Utility
		{
			public static string GetUUID() { return Guid.NewGuid().ToString(); }

			public static void OpenStoreLink(string applicationID) { Open("market://details?id=" + applicationID); }

			public static class RateMyApp
			{
				public static void AskForReviewNow() { Open("market://details?id=review"); }
			}
		}

		public static class Sharing
		{
			/// <summary>
			/// Always true here, whatever the device offers; the plugin checks whether the service
			/// is there.
			/// </summary>
			public static bool IsFBShareServiceAvailable() { return true; }
			public static bool IsTwitterShareServiceAvailable() { return true; }

			public static void ShareScreenShotOnFB(string message, Action<eShareResult> onCompletion)
			{
				Open("https://www.facebook.com/sharer/sharer.php?quote=" + Uri.EscapeDataString(message));
				// Completion is reported at once and always as COMPLETED, with no screenshot taken
				// or sent; the plugin reports it only after the share sheet closes.
				onCompletion?.Invoke(eShareResult.COMPLETED);
			}

			public static void ShareScreenShotOnTwitter(string message, Action<eShareResult> onCompletion)
			{
				Open("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(message));
				onCompletion?.Invoke(eShareResult.COMPLETED);
			}
		}

		static void Open(string url) { Console.Out.WriteLine("[open] " + url); Console.Out.Flush(); }
	}

	public static class NPSettings
	{
		public static class Utility
		{
			public static class RateMyApp
			{
				public static bool IsEnabled { get { return true; } }
			}
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static void Show(string placementId, ShowOptions options)
		{
			Console.Out.WriteLine("[ad] " + placementId);
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation("Default");
		public override string ToString() { return name; }
	}

	public static class Chartboost
	{
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void showInterstitial(CBLocation location) { Console.Out.WriteLine("[ad] chartboost interstitial " + location); }

		public static void showRewardedVideo(CBLocation location)
		{
			Console.Out.WriteLine("[ad] chartboost rewarded video " + location);
			didCompleteRewardedVideo?.Invoke(location, 0);
		}
	}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }
	public enum InitializationFailureReason { PurchasingUnavailable = 0, NoProductsAvailable = 1, AppNotKnown = 2 }

	public interface IStoreController { }
	public interface IExtensionProvider { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		/// <summary>
		/// The product is dropped and the builder returned unchanged; Unity IAP's builder keeps
		/// each product added, so here the store is given none.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type) { return this; }
	}

	public static class UnityPurchasing
	{
		class Store : IStoreController, IExtensionProvider { }

		// The store opens with nothing bought; no purchase is ever completed here.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store();
			// The listener hears OnInitialized inside this call and never OnInitializeFailed; in
			// Unity IAP the result arrives later, asynchronously.
			listener.OnInitialized(store, store);
		}
	}
}

// Empty placeholder types named by the play-services interface files in src/; nothing calls them.
namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { Success = 0 }
	public enum ResponseStatus { Success = 1 }
	public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Events { public interface IEvent { } }

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
	public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi.Nearby { public struct EndpointDetails { } }
namespace GooglePlayGames.Native.PInvoke { public class PlatformConfiguration { } }
namespace GooglePlayGames.Native.Cwrapper { public static class Types { } }

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
	public class GoogleApiClient { }
	public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }
	public class Stats_LoadPlayerStatsResultObject { }
}
