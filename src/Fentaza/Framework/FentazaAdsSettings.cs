// Settings of the publisher's SDK: the game's ad unit ids and banner layout.
using GoogleMobileAds.Api;

namespace Fentaza.Framework
{
	public static class FentazaAdsSettings
	{
		public const string UnityAdsGameId = "1000000";
		public const string GoogleMobileAdsBannerId = "ca-app-pub-0000000000000000/0000000001";
		public const string GoogleMobileAdsInterstitialId = "ca-app-pub-0000000000000000/0000000002";
		public static readonly AdSize GoogleMobileAdsBannerSize = AdSize.Banner;
		public const AdPosition GoogleMobileAdsBannerPosition = AdPosition.Bottom;
		public static readonly AdRequest adRequest = new AdRequest.Builder().Build();
	}
}
