// An enum of the publisher's SDK: the kinds of ad a service shows.
namespace Fentaza.Framework
{
	public enum AdsType
	{
		Interstitial,
		Video
	}
}
