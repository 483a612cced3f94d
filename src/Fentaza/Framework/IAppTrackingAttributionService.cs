// Own interface of the publisher's SDK (issue 9), from its callers: the install attribution service (AppsFlyerService).
namespace Fentaza.Framework
{
	public interface IAppTrackingAttributionService
	{
		void Init();
	}
}
