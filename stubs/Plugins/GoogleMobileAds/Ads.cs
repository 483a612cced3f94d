// Stand-in for Google Mobile Ads: GoogleMobileAds.Api (BannerView, InterstitialAd, AdRequest, AdSize, AdPosition) (see README.md). No network: answers locally; an ad loads at once, an interstitial reports shown and closed.
using System;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight }

	public class AdSize
	{
		public int Width, Height;
		public AdSize(int width, int height) { Width = width; Height = height; }
		public static readonly AdSize Banner = new AdSize(320, 50), SmartBanner = new AdSize(-1, -2);
	}

	public class AdRequest
	{
		public class Builder { public AdRequest Build() { return new AdRequest(); } }
	}

	public class BannerView
	{
		public string AdUnitId;
		public AdSize Size;
		public AdPosition Position;
		public bool IsLoaded, IsShown;
		public event EventHandler<EventArgs> AdClosed;
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { AdUnitId = adUnitId; Size = adSize; Position = position; }
		public void LoadAd(AdRequest request) { IsLoaded = IsShown = true; }
		public void Show() { IsShown = IsLoaded; }
		public void Hide() { IsShown = false; }
	}

	public class InterstitialAd
	{
		public static int ShownCount { get; private set; }
		public string AdUnitId;
		bool loaded;
		public event EventHandler<EventArgs> AdClosed;
		public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }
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
