// Own enum of the publisher's SDK (issue 6), from its callers: the ad networks FentazaSDK.Advertisement can use.
namespace Fentaza.Framework
{
	public enum AdsProvider
	{
		Chartboost,
		UnityAds
	}
}
