using UnityEngine;
using System;
using GoogleMobileAds.Api;

namespace Fentaza.Framework
{
	public class GoogleMobileAdsService : IAdsService 
	{	
		private Action _didCloseBanner;
		public event Action didCloseInterstitial;
		public event Action didClickInterstitial;
		/// <summary>
		/// Subscribing reaches into bannerAd, so this only works after Init has created the banner;
		/// before that the add and remove accessors throw. The banner is hooked once, while there
		/// is any listener.
		/// </summary>
		public event Action didCloseBanner {
			add {
				if (_didCloseBanner == null) bannerAd.AdClosed += BannerAdClosed;
				_didCloseBanner += value;
			}
			remove{	
				_didCloseBanner -= value;
				if (_didCloseBanner == null) bannerAd.AdClosed -= BannerAdClosed;
			}
		}
		public event Action didCompleteVideo;
		public event Action didCloseVideo;

		private BannerView bannerAd = null;
		private InterstitialAd interstitialAd = null;
		
		public GoogleMobileAdsService () {
		}

		/// <summary>
		/// After a close the interstitial is reloaded and the old instance is unhooked and destroyed,
		/// so each InterstitialAd raises at most one close into this service.
		/// </summary>
		private void InterstitialAdClosed (object sender, EventArgs e)
		{
			if(didCloseInterstitial != null)
			{
				didCloseInterstitial();
			}
			interstitialAd.AdClosed -= InterstitialAdClosed;
			interstitialAd.Destroy();
			LoadInterstitialAds();
		}

		private void BannerAdClosed(object sender, EventArgs e)
		{
			if(_didCloseBanner != null)
			{
				_didCloseBanner();
			}
		}

		public void Init () {
			Debug.Log ("[Google Ads] Init");

			// Init must run before any Show or Destroy call, since every one of them dereferences
			// these fields.
			LoadBannerAds();
			LoadInterstitialAds();
		}

		private void LoadBannerAds () {
			bannerAd = new BannerView(FentazaAdsSettings.GoogleMobileAdsBannerId, FentazaAdsSettings.GoogleMobileAdsBannerSize, FentazaAdsSettings.GoogleMobileAdsBannerPosition);
			bannerAd.LoadAd(FentazaAdsSettings.adRequest);
			// The banner loads hidden and only appears on ShowBannerAds.
			bannerAd.Hide();
		}

		private void LoadInterstitialAds () {
			interstitialAd = new InterstitialAd(FentazaAdsSettings.GoogleMobileAdsInterstitialId);
			interstitialAd.LoadAd(FentazaAdsSettings.adRequest);

			interstitialAd.AdClosed += InterstitialAdClosed;
		}

		public void ShowBannerAds () {
			Debug.Log ("[Google Ads] Show Banner");
			bannerAd.Show();
		}

		public void ShowInterstitialAds () {
			Debug.Log ("[Google Ads] Show Interstitial");
			// Showing is skipped with a warning when the ad has not loaded, so callers get no
			// close event in that case.
			if (interstitialAd.IsLoaded()) {
				interstitialAd.Show();
			}
			else {
				Debug.LogWarning("Interstitial is not ready yet.");
			}
		}

		public void ShowVideoAds () {
			
			Debug.LogWarning ("[Google Ads] No Video Ads implementation!!!");
		}

		/// <summary>
		/// This only hides the banner, so ShowBannerAds can show it again later.
		/// </summary>
		public void DestroyBannerAds () {
			Debug.Log ("[Google Ads] Destroy Banner Ads");
			bannerAd.Hide();
		}

		public void DestroyInterstitalAds () {
			Debug.Log ("[Google Ads] Destroy Interstitial Ads");
			interstitialAd.Destroy();
		}

		/// <summary>
		/// Always reports ready, whatever the ad type.
		/// </summary>
		public bool CheckAds( AdsType type) {
			return true;
		}

	}


}
