// Stand-in for the publisher's SDK facade (issue 6), written from its callers: the component on the SDK prefab that
// ApplicationController spawns. It makes the services named in its fields (the game's classes that implement the SDK
// interfaces, found by name), starts the purchase service and passes its events on; no native views or notifications.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Framework
{
	public class FentazaSDK : MonoBehaviour
	{
		public string iapServiceClass = "SoomlaService";
		// An ad network's service is the class "<provider>Service" of this namespace; Chartboost has none, so it never has ads.
		public string[] analyticsServiceClasses = { "Fentaza.Framework.AmazonMobileAnalyticsService", "Fentaza.Framework.UnityAnalyticsService" };

		static readonly Dictionary<AdsProvider, IAdsService> adsServices = new Dictionary<AdsProvider, IAdsService>();
		static readonly List<IAnalyticsService> analyticsServices = new List<IAnalyticsService>();

		public static FentazaSDK Instance { get; private set; }
		public IIAPService iapService { get; private set; }

		void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			new FentazaContext(this);

			adsServices.Clear();
			foreach (AdsProvider provider in Enum.GetValues(typeof(AdsProvider)))
			{
				IAdsService ads = Create<IAdsService>("Fentaza.Framework." + provider + "Service");
				if (ads == null) continue;
				Advertisement.Hook(ads);
				ads.Init();
				adsServices[provider] = ads;
			}

			analyticsServices.Clear();
			foreach (string name in analyticsServiceClasses)
			{
				IAnalyticsService service = Create<IAnalyticsService>(name);
				if (service == null) continue;
				service.Init();
				analyticsServices.Add(service);
			}

			// Without a purchase service the start-up still goes on, told that purchases failed to start.
			iapService = Create<IIAPService>(iapServiceClass);
			if (iapService == null)
			{
				InAppPurchase.RaiseInitComplete(false);
				return;
			}
			iapService.onInitComplete += InAppPurchase.RaiseInitComplete;
			iapService.onPurchaseComplete += InAppPurchase.RaisePurchaseComplete;
			iapService.Init();
		}

		void OnApplicationPause(bool isPause)
		{
			foreach (IAnalyticsService service in analyticsServices)
			{
				if (isPause) service.PauseGameSession();
				else service.ResumeGameSession();
			}
		}

		static T Create<T>(string className) where T : class
		{
			Type type = Type.GetType(className);
			if (type == null)
			{
				Debug.LogWarning("[FentazaSDK] No service class " + className);
				return null;
			}
			return (T)Activator.CreateInstance(type);
		}

		public static class InAppPurchase
		{
			public static event FentazaSDKDelegate.IAPinitCompleteHandler onInitComplete;
			public static event FentazaSDKDelegate.IAPPurchaseCompleteHandler onPurchaseComplete;

			internal static void RaiseInitComplete(bool success)
			{
				if (onInitComplete != null) onInitComplete(success);
			}

			internal static void RaisePurchaseComplete(string itemId)
			{
				if (onPurchaseComplete != null) onPurchaseComplete(itemId);
			}
		}

		public static class Advertisement
		{
			public static event Action didCloseInterstitial;
			public static event Action didClickInterstitial;
			public static event Action didCloseVideo;
			public static event Action didCompleteVideo;

			internal static void Hook(IAdsService ads)
			{
				ads.didCloseInterstitial += () => { if (didCloseInterstitial != null) didCloseInterstitial(); };
				ads.didClickInterstitial += () => { if (didClickInterstitial != null) didClickInterstitial(); };
				ads.didCloseVideo += () => { if (didCloseVideo != null) didCloseVideo(); };
				ads.didCompleteVideo += () => { if (didCompleteVideo != null) didCompleteVideo(); };
			}

			public static void ShowAds(AdsProvider provider, AdsType type)
			{
				IAdsService ads;
				if (!adsServices.TryGetValue(provider, out ads)) return;
				if (type == AdsType.Video) ads.ShowVideoAds();
				else ads.ShowInterstitialAds();
			}

			public static bool CheckAds(AdsProvider provider, AdsType type)
			{
				IAdsService ads;
				return adsServices.TryGetValue(provider, out ads) && ads.CheckAds(type);
			}
		}

		public static class Analytics
		{
			public static void SendIAPTransactionEvent(string productId, decimal price, string currency, string receipt = null, string signature = null)
			{
				foreach (IAnalyticsService service in analyticsServices)
					service.SendIAPTransactionEvent(productId, price, currency, receipt, signature);
			}

			public static void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
			{
				foreach (IAnalyticsService service in analyticsServices)
					service.SendCustomEvent(customEventName, eventData);
			}
		}

		// Local notifications are only kept in a schedule here: no device shows them, so none is ever tapped.
		public static class Notification
		{
			public static event Action<Dictionary<string, string>> OnNativeNotificationClickedEvent;
			static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

			public static void CreateNativeNotification(int id, string title, string message, Dictionary<string, string> data = null,
				bool addSound = false, bool addIcon = false, bool addBadgeNumber = false, float date = 0f)
			{
				scheduled[id] = title + ": " + message;
				Debug.Log("[FentazaSDK] Notification " + id + " in " + date + " s: " + scheduled[id]);
			}

			public static void CancelAllScheduledNativeNotification()
			{
				scheduled.Clear();
			}
		}

		public static class Reward
		{
			public static void ShowView()
			{
				Debug.Log("[FentazaSDK] The reward view needs the publisher's server; none here.");
			}
		}
	}
}
