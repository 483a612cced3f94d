// An enum of the publisher's SDK: the ad networks FentazaSDK.Advertisement can use.
namespace Fentaza.Framework
{
	public enum AdsProvider
	{
		Chartboost,
		UnityAds,
		GoogleMobileAds
	}
}
