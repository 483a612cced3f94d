/*
 * Boots the program to the main menu and checks how the publisher framework behaves inside it: ad
 * fallbacks, Google ads, push at launch, offline mocks, the reward screen and the store. Static
 * switches on the ad and push classes (noFill, viewerClicks, GCM.unavailable) force each path, and
 * they are reset in finally. Most checks count shown ads, listener calls, log lines or recorded
 * events before and after a step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using AWSSDK.Examples;
using ChartboostSDK;
using Fentaza.Framework;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// The publisher's framework on the booted program: interstitial fallback, Google ads, push at launch, offline mocks,
/// the reward screen, the store's later answers.
public class FrameworkTests : GameTest
{
	[Fact]
	public void InterstitialIsTheFallbackWhenNoVideoIsReady()
	{
		ToMainMenu(false);
		// With no video fill, each free-gem request falls back to a Chartboost interstitial. Only
		// the clicked one pays, so there are two shows and one gem.
		int gems = Store.gem, shown = Chartboost.shownCount;
		UnityEngine.Advertisements.Advertisement.noFill = true;
		try
		{
			Chartboost.viewerClicks = true;
			Store.GetFreeGem();
			Chartboost.viewerClicks = false;
			Store.GetFreeGem();
		}
		finally { UnityEngine.Advertisements.Advertisement.noFill = Chartboost.viewerClicks = false; }
		Assert.Equal(gems + 1, Store.gem);
		Assert.Equal(shown + 2, Chartboost.shownCount);
	}

	[Fact]
	public void ClickedFallbackAfterAFlowThatSkipsInterstitialsSucceeds()
	{
		ToMainMenu(false);
		// The revive's flow: the video is watched, with no interstitial fallback.
		Ads.ShowIncentivizedAds(null, null, null, true);
		bool failed = false, succeeded = false;
		UnityEngine.Advertisements.Advertisement.noFill = Chartboost.viewerClicks = true;
		try { Ads.ShowIncentivizedAds(null, () => failed = true, () => succeeded = true); }
		finally { UnityEngine.Advertisements.Advertisement.noFill = Chartboost.viewerClicks = false; }
		Assert.True(succeeded && !failed);
	}

	[Fact]
	public void GoogleAdsAreReadyAtStartAndShowTheirInterstitial()
	{
		ToMainMenu(false);
		int shown = GoogleMobileAds.Api.InterstitialAd.ShownCount, closed = 0;
		FentazaSDK.Advertisement.didCloseInterstitial += () => closed++;
		Assert.True(FentazaSDK.Advertisement.CheckAds(AdsProvider.GoogleMobileAds, AdsType.Interstitial));
		FentazaSDK.Advertisement.ShowAds(AdsProvider.GoogleMobileAds, AdsType.Interstitial);
		// One show raises ShownCount by 1 and reaches the close listener exactly once.
		Assert.Equal(shown + 1, GoogleMobileAds.Api.InterstitialAd.ShownCount);
		Assert.Equal(1, closed);
	}

	[Fact]
	public void BannerCloseReachesEachListenerOnce()
	{
		var ads = new GoogleMobileAdsService();
		ads.Init();
		int first = 0, second = 0;
		ads.didCloseBanner += () => first++;
		ads.didCloseBanner += () => second++;
		// Reflection reads the service's private banner and the banner's AdClosed delegate, so the
		// close can be raised directly, once.
		var banner = typeof(GoogleMobileAdsService).GetField("bannerAd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads);
		var closed = (System.EventHandler<System.EventArgs>)typeof(GoogleMobileAds.Api.BannerView).GetField("AdClosed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(banner);
		closed(banner, System.EventArgs.Empty);
		Assert.Equal((1, 1), (first, second));
	}

	[Fact]
	public void PushRegistersAtLaunchAndAFailedDeviceRegistrationStopsTheSequence()
	{
		using var server = FentazaServer.Start();
		// With GCM unavailable at boot, a Cognito id is still obtained, but no push subscribe line
		// is ever logged.
		GCM.unavailable = true;
		try { ToMainMenu(false); }
		finally { GCM.unavailable = false; }
		Assert.StartsWith("us-east-1:", Assert.Single(server.CognitoIds));
		Assert.DoesNotContain(Debug.history, e => e.message.StartsWith("[Push] Subscribe"));
	}

	[Fact]
	public void OfflineSettingPicksTheMocksAndTheRewardScreenShowsThePlayersItems()
	{
		// Not in a using: the server is disposed by hand at 607, so the reward screen's first
		// fetch fails and shows Retry.
		var server = FentazaServer.Start();
		// offline is set on the loaded SDK resource before boot, so the context built at start-up
		// uses the mocks.
		Resources.Load<FentazaSDK>("Fentaza/FentazaSDK").offline = true;
		ToMainMenu(false);
		FentazaContext.Current.injectionBinder.GetInstance<GetListPlayerAddressSignal>().Dispatch(null);
		Assert.Equal(new[] { "mock-1", "mock-2" }, FentazaContext.Current.injectionBinder.GetInstance<ITTPlayerProfile>().Addresses.Select(a => a.objectID));

		server.Dispose();
		GameObject rewardBtn = null;
		Assert.True(PlayerLoop.RunUntil(() => (rewardBtn = GameObject.Find("RewardBtn")) != null, 100));
		UICamera.Notify(rewardBtn, "OnClick", null);
		PlayerLoop.RunFrames(2);
		var view = Object.FindObjectOfType<TTNotificationView>();
		var retry = view.transform.Find("Retry").gameObject;
		Assert.True(retry.activeSelf);
		// A new server holding one item for this device lets Retry succeed. After the click, Retry
		// and Loading are both hidden and the single item reads "title: message".
		using var restarted = FentazaServer.Start();
		restarted.Items[DeviceInfo.GetUniqueID()] = new List<JsonObject> { new JsonObject { ["title"] = "Gift", ["message"] = "50 gems" } };
		UICamera.Notify(retry, "OnClick", null);
		Assert.False(retry.activeSelf || view.transform.Find("Loading").gameObject.activeSelf);
		Assert.Equal("Gift: 50 gems", Assert.Single(view.GetComponentInChildren<UINotificationScrollView>().items).ToString());
		// The header's Back button closes the reward view within one frame.
		UICamera.Notify(view.transform.Find("Header/Back").gameObject, "OnClick", null);
		PlayerLoop.RunFrames(1);
		Assert.Null(Object.FindObjectOfType<TTNotificationView>());
	}

	[Fact]
	public void StoreAnswersOnALaterFrame()
	{
		// Amazon events from before boot are counted so that only this boot's session-start event
		// is searched.
		var amazon = MobileAnalyticsManager.GetOrCreateInstance(null, null, FentazaAmazonSettings.APP_ID);
		int events = amazon.Events.Count;
		ToMainMenu(false);
		var start = amazon.Events.Skip(events).First(e => e.EventType == "play_session_start");
		Assert.Equal("session_source_normal", start.Attributes["play_session_source"]);

		var shop = UIController.Instance.OpenShop(false).GetComponent<ShopDialog>();
		var grid = shop.gemGrid.transform;
		// The gem grid fills to two entries on a later frame.
		Assert.True(PlayerLoop.RunUntil(() => grid.childCount == 2, 100));
		SoomlaStore.TestMarketPaysNext = true;
		// A purchase the test market will pay leaves gems at 0 right after the click; the 100 gems
		// arrive on a later frame, and the grid then shows three entries.
		UICamera.Notify(grid.GetChild(0).Find("BuyBtn").gameObject, "OnClick", null);
		Assert.Equal(0, Store.gem);
		Assert.True(PlayerLoop.RunUntil(() => Store.gem == 100, 100));
		Assert.Equal(3, grid.childCount);
		Assert.DoesNotContain(Debug.history, e => e.type == LogType.Exception || e.type == LogType.Error);
	}
}
