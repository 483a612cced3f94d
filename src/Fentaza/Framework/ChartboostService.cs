// A class of the publisher's SDK: the Chartboost network behind FentazaSDK.Advertisement, which Ads uses for its
// interstitial fallback. It shows interstitials only and loads the next one after each is closed or clicked.
using UnityEngine;
using System;
using ChartboostSDK;

namespace Fentaza.Framework
{
	public class ChartboostService : IAdsService
	{
		public event Action didCloseInterstitial;
		public event Action didClickInterstitial;
		public event Action didCompleteVideo;
		public event Action didCloseVideo;

		// Chartboost's events are static: the service last started answers them, subscribed once.
		static ChartboostService current;

		public void Init()
		{
			Debug.Log("[Chartboost] Init");
			current = this;
			Chartboost.didCloseInterstitial -= InterstitialClosed;
			Chartboost.didCloseInterstitial += InterstitialClosed;
			Chartboost.didClickInterstitial -= InterstitialClicked;
			Chartboost.didClickInterstitial += InterstitialClicked;
			Chartboost.cacheInterstitial(CBLocation.Default);
		}

		static void InterstitialClosed(CBLocation location)
		{
			Chartboost.cacheInterstitial(location);
			if (current.didCloseInterstitial != null) current.didCloseInterstitial();
		}

		static void InterstitialClicked(CBLocation location)
		{
			Chartboost.cacheInterstitial(location);
			if (current.didClickInterstitial != null) current.didClickInterstitial();
		}

		public void ShowInterstitialAds()
		{
			Debug.Log("[Chartboost] Show Interstitial");
			if (Chartboost.hasInterstitial(CBLocation.Default)) Chartboost.showInterstitial(CBLocation.Default);
			else Debug.LogWarning("[Chartboost] Interstitial not ready");
		}

		public void ShowVideoAds()
		{
			Debug.LogWarning("[Chartboost] No Video Ads implementation");
		}

		public bool CheckAds(AdsType type)
		{
			return type == AdsType.Interstitial && Chartboost.hasInterstitial(CBLocation.Default);
		}
	}
}
