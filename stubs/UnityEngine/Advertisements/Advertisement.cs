// Stand-in for the Unity engine: UnityEngine.Advertisements (Unity Ads) (see README.md). No network: answers locally; a video "plays" at once and reports Finished; the host sets noFill for none ready.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static string gameId { get; private set; }
		public static int shownCount { get; private set; }

		public static void Initialize(string appId, bool testMode) { gameId = appId; isInitialized = true; }
		public static bool noFill;
		public static bool isReady(string zoneId) { return isInitialized && !noFill; }

		public static void Show(string zoneId, ShowOptions options)
		{
			bool ok = isReady(zoneId);
			if (ok) shownCount++;
			if (options != null && options.resultCallback != null) options.resultCallback(ok ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
