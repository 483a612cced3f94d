/*
 * Unity Ads backend for the ads service interface, where video is the only ad type that reaches
 * the SDK. Init initializes the SDK when the platform supports it and prepares show options with a
 * result callback. ShowVideoAds shows an ad when the SDK reports ready, and the callback turns the
 * result into didCompleteVideo or didCloseVideo.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

namespace Fentaza.Framework
{
	public class UnityAdsService : IAdsService 
	{
		public event Action didCloseInterstitial;
		public event Action didClickInterstitial;
		public event Action didCloseBanner;
		public event Action didCompleteVideo;
		public event Action didCloseVideo;

		private string gameId {
			get {
				// Falls back to the literal id "123" when no game id is configured or when running
				// in the Windows editor.
				if (string.IsNullOrEmpty (FentazaAdsSettings.UnityAdsGameId) || Application.platform == RuntimePlatform.WindowsEditor)
				{
					return "123";
				}else{
					return FentazaAdsSettings.UnityAdsGameId;
				}
			}
		}
		private ShowOptions adShowOptions;

		public UnityAdsService () {
		}

		/// <summary>
		/// Failed and Skipped both raise didCloseVideo, and Finished raises didCompleteVideo; any
		/// other result raises nothing.
		/// </summary>
		private void AdsCallback(ShowResult result){
			Debug.Log("Ads Result" + result.ToString());
			switch(result)
			{
			case	ShowResult.Failed :
			case ShowResult.Skipped :
				if(didCloseVideo != null)
				{
					didCloseVideo();
				}

				break;
			case ShowResult.Finished :
				if(didCompleteVideo != null)
				{
					didCompleteVideo();
				}

				break;
			}
		}

		public void Init () {
			Debug.Log ("[Unity Ads] Init");
			
			if (Advertisement.isSupported) { // If runtime platform is supported...

				Advertisement.Initialize(gameId, false); // ...initialize.
				adShowOptions = new ShowOptions();
				adShowOptions.pause = true; // Set Time.timeScale to 0 while an ad is showing.
				adShowOptions.resultCallback = AdsCallback;
			}
			else { // Else, the platform is not supported, and you should exclude ads from your game.
				Debug.LogError("Platform not supported");
			}
		}

		public void ShowBannerAds () {
			Debug.LogWarning ("[Unity Ads] No Banner Ads Implementation");
		}

		public void ShowInterstitialAds () {
			Debug.LogWarning("[Unity Ads] Show Interstitial");
		}

		public void ShowVideoAds () {
			Debug.Log("Trying to Show Video Ads");
			if(Advertisement.isReady(null))
			{
				Debug.Log("[Unity Ads] Show Video");
				// Uses the options built in Init, so AdsCallback receives the result.
				Advertisement.Show(null, adShowOptions);
			}
			else{
				Debug.LogWarning("[Unity Ads] Video not ready");				
			}
		}

		public void DestroyBannerAds () {
			Debug.LogWarning ("[Unity Ads] No Banner Ads Implementation");
		}

		public void DestroyInterstitalAds () {
			Debug.LogWarning ("[Unity Ads] No Interstital Ads Implemention");
		}

		/// <summary>
		/// Only AdsType.Video is checked against the SDK; every other type reports false.
		/// </summary>
		public bool CheckAds(AdsType type) {
			bool isReady = false;
			switch(type)
			{
			case AdsType.Video :
				isReady = Advertisement.isReady(null);
				break;

			}
			return isReady;
		}

	}

}
