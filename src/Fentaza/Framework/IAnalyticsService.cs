// An interface of the publisher's SDK: one analytics service behind FentazaSDK.Analytics.
using System.Collections.Generic;

namespace Fentaza.Framework
{
	public interface IAnalyticsService
	{
		void Init();
		void SendIAPTransactionEvent(string productId, decimal price, string currency, string receipt = null, string signature = null);
		void SendCustomEvent(string customEventName, Dictionary<string, object> eventData);
		void ResumeGameSession();
		void PauseGameSession();
	}
}
