// Own enum of the publisher's SDK (issue 6), from its callers: names of the analytics services.
namespace Fentaza.Framework
{
	public enum AnalyticsProvider
	{
		Amazon,
		Unity
	}
}
