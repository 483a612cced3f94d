// Stand-in for the Chartboost SDK for Unity: ChartboostSDK.Chartboost and CBLocation (interstitials only) (see README.md). No
// network: answers locally; an interstitial loads at once and, shown, reports closed, or clicked where the host sets
// viewerClicks; the host sets noFill for none loaded.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();
	}

	public static class Chartboost
	{
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static bool noFill, viewerClicks;
		public static int shownCount { get; private set; }
		static bool cached;

		public static void cacheInterstitial(CBLocation location) { cached = !noFill; }
		public static bool hasInterstitial(CBLocation location) { return cached && !noFill; }

		public static void showInterstitial(CBLocation location)
		{
			if (!hasInterstitial(location)) return;
			cached = false;
			shownCount++;
			Action<CBLocation> report = viewerClicks ? didClickInterstitial : didCloseInterstitial;
			if (report != null) report(location);
		}
	}
}
