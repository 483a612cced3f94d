// An interface of the publisher's SDK: the install attribution service (AppsFlyerService).
namespace Fentaza.Framework
{
	public interface IAppTrackingAttributionService
	{
		void Init();
	}
}
