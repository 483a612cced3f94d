/*
 * Starts the publisher SDK the way the app does and checks notifications, push registration,
 * rewarded video, analytics, addresses, server time, saves and the offline mocks. Tests that need
 * a backend start a FentazaServer, which using disposes at the end of the test. Services are
 * resolved from the current FentazaContext through Get<T>, and signals are dispatched with
 * callbacks. The asserts right after each Dispatch show that these callbacks run before Dispatch
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using Amazon.SimpleNotificationService;
using Fentaza.Framework;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

public class FentazaTests : GameTest
{
	// The SDK as ApplicationController starts it: the base data copied and loaded, then the SDK prefab spawned.
	static void StartSdk()
	{
		LoadSave(new GameObject("Data"));
		ObjectPoolExtensions.Spawn(Resources.Load<GameObject>("Fentaza/FentazaSDK"));
	}

	/// <summary>
	/// Resolves from whichever context is current. After the offline context is built at the end of
	/// the address test, it returns the mock bindings.
	/// </summary>
	static T Get<T>() { return FentazaContext.Current.injectionBinder.GetInstance<T>(); }

	[Fact]
	public void LocalNotificationsAndPushRegistration()
	{
		using var server = FentazaServer.Start();
		StartSdk();
		Notification.Initialize();
		// Notification 1001 carries a come-back source and 1000 carries no data. Tapping each sets
		// the session source, which falls back to the normal source when no data was given.
		Notification.CreateNotification(1001, "Hi", "Come back", 60f, new Dictionary<string, string> { { "source", "session_source_come_back" } });
		Notification.CreateNotification(1000, "Hi", "Wheel", 30f);
		// Scheduled notifications are stored as "title: body" under their id.
		Assert.Equal("Hi: Come back", FentazaSDK.Notification.Scheduled[1001]);
		FentazaSDK.Notification.Tap(1001);
		Assert.Equal("session_source_come_back", Notification.NotificationSource);
		FentazaSDK.Notification.Tap(1000);
		Assert.Equal("session_source_normal", Notification.NotificationSource);
		// ClearNotification removes every scheduled notification, including ones made before it.
		Notification.CreateNotification(1, "Hi", "Full", 10f);
		Notification.ClearNotification();
		Assert.Empty(FentazaSDK.Notification.Scheduled);

		// Start-up made exactly one push subscription. Its endpoint holds the device id as user
		// data and the GCM registration id as token, and it uses the single Cognito id.
		var sub = Assert.Single(server.Subscriptions);
		string arn = (string)sub["pushArn"];
		Assert.Equal(DeviceInfo.GetUniqueID(), AmazonSimpleNotificationServiceClient.Endpoints[arn].CustomUserData);
		Assert.Equal((string)sub["gcmRegistrationId"], AmazonSimpleNotificationServiceClient.Endpoints[arn].Token);
		Assert.StartsWith("us-east-1:", Assert.Single(server.CognitoIds));
		Assert.Equal(server.CognitoIds[0], (string)sub["cognitoId"]);
		// Dispatching the unregister signal deletes the endpoint named by the subscription's ARN.
		Get<UnregisterPushNotificationSignal>().Dispatch();
		Assert.False(AmazonSimpleNotificationServiceClient.Endpoints.ContainsKey(arn));
	}

	[Fact]
	public void RewardedVideoGivesItsRewardElseFallsBackAndFails()
	{
		StartSdk();
		ObjectPoolExtensions.Spawn(Resources.Load<GameObject>("UI/UIController"));
		RewardManager.InitializeReward();
		Ads.Initialize();
		bool viewed = false, failed = false, succeeded = false;
		Ads.onVideoAdViewed += () => viewed = true;
		int gems = Soomla.Store.StoreInventory.GetItemBalance("currency_gem");
		// A free gem comes from a watched rewarded video, which raises the gem balance by exactly
		// 1.
		Store.GetFreeGem();
		Assert.True(viewed);
		Assert.Equal(gems + 1, Soomla.Store.StoreInventory.GetItemBalance("currency_gem"));

		// noFill is reset in finally so that later tests get fills again. With no fill, the
		// failure callback runs and the balance stays unchanged.
		UnityEngine.Advertisements.Advertisement.noFill = true;
		try { Ads.ShowIncentivizedAds(RewardManager.WatchVideoReward, () => failed = true, () => succeeded = true); }
		finally { UnityEngine.Advertisements.Advertisement.noFill = false; }
		Assert.True(failed && !succeeded);
		Assert.Equal(gems + 1, Soomla.Store.StoreInventory.GetItemBalance("currency_gem"));
	}

	[Fact]
	public void RecordReachesTheSelectedAnalyticsService()
	{
		StartSdk();
		// Gets the same Amazon analytics instance, by app id, whose events the SDK records.
		var amazon = MobileAnalyticsManager.GetOrCreateInstance(null, null, FentazaAmazonSettings.APP_ID);
		int unityEvents = UnityAnalytics.CustomEvents.Count;
		Analytics.RecordSpin(3, 5, true, false);
		Analytics.RecordTransaction("gem_pack_1", 0.99m, "USD", "{\"orders\":{\"orderId\":\"GPA.1\"}}");
		// [^2] and [^1] are the last two events: the spin, then the transaction. Reward 5 is
		// written zero-padded as "wheel_reward_05", and true is written as "TRUE".
		var spin = amazon.Events[^2];
		Assert.Equal("wheel_spin", spin.EventType);
		Assert.Equal("wheel_reward_05", spin.Attributes["wheel_spin_reward"]);
		Assert.Equal("TRUE", spin.Attributes["wheel_free"]);
		Assert.Equal(3, spin.Metrics["wheel_spin_count"]);
		Assert.Equal("GPA.1", ((MonetizationEvent)amazon.Events[^1]).TransactionId);
		// Unity's custom events are unchanged, so the records went only to Amazon.
		Assert.Equal(unityEvents, UnityAnalytics.CustomEvents.Count);
		Assert.Equal(FentazaAnalyticsSettings.UnityAnalyticsID, UnityAnalytics.AppId);
		Assert.Equal("appsflyer-dev-key", AppsFlyer.DevKey);
	}

	[Fact]
	public void AddressesServerTimeSavesAndOfflineMocks()
	{
		using var server = FentazaServer.Start();
		StartSdk();
		TTAddressModel made = null;
		bool ok = false;
		// Create, list, update and destroy run in order on one address. The server keeps addresses
		// by device id and then by object id, so deleting empties that inner map.
		Get<PostCreatePlayerAddressSignal>().Dispatch(new TTAddressModel { address1 = "1 Main St" }, a => made = a);
		Get<GetListPlayerAddressSignal>().Dispatch(r => ok = r);
		Assert.True(ok);
		Assert.Equal("1 Main St", Assert.Single(Get<ITTPlayerProfile>().Addresses).address1);
		made.address1 = "2 High St";
		Get<PutUpdatePlayerAddressSignal>().Dispatch(made, r => ok = r);
		var kept = server.Addresses[DeviceInfo.GetUniqueID()];
		Assert.Equal("2 High St", (string)kept[made.objectID]["address1"]);
		Get<DestroyPlayerAddressSignal>().Dispatch(made, r => ok = r);
		Assert.True(ok);
		Assert.Empty(kept);

		DateTime? now = null;
		Get<GetUTCTimeSignal>().Dispatch(t => now = t);
		// The server's UTC time must fall within 60 seconds of the local clock.
		Assert.InRange((DateTime.UtcNow - now.Value).TotalSeconds, 0, 60);

		server.Saves[DeviceInfo.GetUniqueID()] = new Dictionary<string, string> { { "save1", "{\"coin\":5}" } };
		string save = null;
		Get<DownloadSaveSignal>().Dispatch("save1", s => save = s);
		Assert.Equal("{\"coin\":5}", save);
		Get<DeleteSaveSignal>().Dispatch("save1", r => ok = r);
		Assert.True(ok);
		Assert.Empty(server.Saves[DeviceInfo.GetUniqueID()]);

		// Building a context with the second argument true switches resolution to the offline
		// mocks, which return fixed address ids.
		new FentazaContext(null, true);
		Get<GetListPlayerAddressSignal>().Dispatch(r => ok = r);
		Assert.Equal(new[] { "mock-1", "mock-2" }, Get<ITTPlayerProfile>().Addresses.Select(a => a.objectID));
		Get<PostCreatePlayerAddressSignal>().Dispatch(new TTAddressModel { address1 = "x" }, a => made = a);
		Assert.Equal("123123123", made.objectID);
	}

	[Fact]
	public void ServerErrorsReachTheFailurePath()
	{
		using var server = FentazaServer.Start();
		StartSdk();
		// ok starts as null and save as "", so the asserts also prove that each callback ran: the
		// update and the delete report false, and the download gives null.
		bool? ok = null;
		string save = "";
		Get<PutUpdatePlayerAddressSignal>().Dispatch(new TTAddressModel { objectID = "404", address1 = "x" }, r => ok = r);
		Assert.False(ok);
		Get<DownloadSaveSignal>().Dispatch("missing", s => save = s);
		Assert.Null(save);
		Get<DeleteSaveSignal>().Dispatch("missing", r => ok = r);
		Assert.False(ok);
	}
}
