// An interface of the publisher's SDK: one ad network behind FentazaSDK.Advertisement.
using System;

namespace Fentaza.Framework
{
	public interface IAdsService
	{
		event Action didCloseInterstitial;
		event Action didClickInterstitial;
		event Action didCompleteVideo;
		event Action didCloseVideo;

		void Init();
		void ShowInterstitialAds();
		void ShowVideoAds();
		bool CheckAds(AdsType type);
	}
}
