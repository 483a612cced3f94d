// Stand-in for the AppsFlyer SDK: AppsFlyer (see README.md). No network: answers locally, keeps what it was sent.
public static class AppsFlyer
{
	public static string DevKey { get; private set; }
	public static string AppId { get; private set; }
	public static int AppLaunches { get; private set; }
	public static void setAppsFlyerKey(string key) { DevKey = key; }
	public static void setAppID(string appleAppId) { AppId = appleAppId; }
	public static void trackAppLaunch() { AppLaunches++; }
}
