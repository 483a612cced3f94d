// Stand-in for Google Mobile Ads: GoogleMobileAds.Api (BannerView, InterstitialAd, AdRequest, AdSize, AdPosition) (see README.md). No network: answers locally; an ad loads at once, an interstitial reports shown and closed.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public AdSize(int width, int height) { }
		public static readonly AdSize Banner = new AdSize(320, 50);
	}

	public class AdRequest
	{
		public class Builder { public AdRequest Build() { return new AdRequest(); } }
	}

	public class BannerView
	{
		public AdSize Size;
		public bool IsLoaded;
		public event EventHandler<EventArgs> AdClosed;
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { Size = adSize; }
		public void LoadAd(AdRequest request) { IsLoaded = true; }
		public void Show() { }
		public void Hide() { }
	}

	public class InterstitialAd
	{
		public static int ShownCount { get; private set; }
		bool loaded;
		public event EventHandler<EventArgs> AdClosed;
		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Destroy() { loaded = false; AdClosed = null; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			ShownCount++;
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}
	}
}
