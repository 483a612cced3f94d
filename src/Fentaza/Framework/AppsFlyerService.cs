/*
 * Starts AppsFlyer attribution by setting the dev key from analytics settings and the bundle id as
 * app id, then tracking the launch.
 */
using UnityEngine;

namespace Fentaza.Framework
{
	public class AppsFlyerService : IAppTrackingAttributionService
	{
		string AppId {
			get {
				return FentazaPlatformSettings.BUNDLE_ID;
			}
		}

		public void Init()
		{
			AppsFlyer.setAppsFlyerKey (FentazaAnalyticsSettings.AppsFlyerDevKey);
			AppsFlyer.setAppID (AppId);
			AppsFlyer.trackAppLaunch ();
		}
	}
}
