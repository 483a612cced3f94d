// Own enum of the publisher's SDK (issue 6), from its callers: the kinds of ad a service shows.
namespace Fentaza.Framework
{
	public enum AdsType
	{
		Interstitial,
		Video
	}
}
