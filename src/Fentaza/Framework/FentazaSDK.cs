// The publisher's SDK facade: the component on the SDK prefab that ApplicationController spawns. It makes an ad service for
// each AdsProvider and the purchase service its field names (the game's classes that implement the SDK interfaces, found
// by name), starts them and passes their events on; analytics go to the context's service that
// FentazaAnalyticsSettings.ActiveAnalytics names; offline picks the context's mock address commands. The reward view is
// the prefab Fentaza/TTNotificationView. No native notifications.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentaza.Framework
{
	public class FentazaSDK : MonoBehaviour
	{
		public string iapServiceClass = "SoomlaService";
		public bool offline;
		// An ad network's service is the class "<provider>Service" of this namespace.
		static readonly Dictionary<AdsProvider, IAdsService> adsServices = new Dictionary<AdsProvider, IAdsService>();

		public static FentazaSDK Instance { get; private set; }
		public IIAPService iapService { get; private set; }

		void Awake()
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			new FentazaContext(this, offline);

			adsServices.Clear();
			foreach (AdsProvider provider in Enum.GetValues(typeof(AdsProvider)))
			{
				IAdsService ads = Create<IAdsService>("Fentaza.Framework." + provider + "Service");
				if (ads == null) continue;
				Advertisement.Hook(ads);
				ads.Init();
				adsServices[provider] = ads;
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
			IAnalyticsService service = Analytics.Active();
			if (service == null) return;
			if (isPause) service.PauseGameSession();
			else service.ResumeGameSession();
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
			internal static IAnalyticsService Active()
			{
				FentazaContext context = FentazaContext.Current;
				return context == null ? null : context.injectionBinder.GetInstance<IAnalyticsService>(FentazaAnalyticsSettings.ActiveAnalytics);
			}

			public static void SendIAPTransactionEvent(string productId, decimal price, string currency, string receipt = null, string signature = null)
			{
				IAnalyticsService service = Active();
				if (service != null) service.SendIAPTransactionEvent(productId, price, currency, receipt, signature);
			}

			public static void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
			{
				IAnalyticsService service = Active();
				if (service != null) service.SendCustomEvent(customEventName, eventData);
			}
		}

		// Local notifications are only kept in a schedule here (no device shows them); the host taps one with Tap.
		public static class Notification
		{
			public static event Action<Dictionary<string, string>> OnNativeNotificationClickedEvent;
			public static readonly Dictionary<int, string> Scheduled = new Dictionary<int, string>();
			static readonly Dictionary<int, Dictionary<string, string>> scheduledData = new Dictionary<int, Dictionary<string, string>>();

			public static void CreateNativeNotification(int id, string title, string message, Dictionary<string, string> data = null,
				bool addSound = false, bool addIcon = false, bool addBadgeNumber = false, float date = 0f)
			{
				Scheduled[id] = title + ": " + message;
				scheduledData[id] = data ?? new Dictionary<string, string>();
				Debug.Log("[FentazaSDK] Notification " + id + " in " + date + " s: " + Scheduled[id]);
			}

			public static void CancelAllScheduledNativeNotification()
			{
				Scheduled.Clear();
				scheduledData.Clear();
			}

			public static void Tap(int id)
			{
				Dictionary<string, string> data = scheduledData[id];
				Scheduled.Remove(id);
				scheduledData.Remove(id);
				if (OnNativeNotificationClickedEvent != null) OnNativeNotificationClickedEvent(data);
			}
		}

		public static class Reward
		{
			public static void ShowView()
			{
				Instantiate(Resources.Load<GameObject>("Fentaza/TTNotificationView"));
			}
		}
	}
}
