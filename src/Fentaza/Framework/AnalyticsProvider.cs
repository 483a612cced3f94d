// An enum of the publisher's SDK: names of the analytics services.
namespace Fentaza.Framework
{
	public enum AnalyticsProvider
	{
		Amazon,
		Unity
	}
}
