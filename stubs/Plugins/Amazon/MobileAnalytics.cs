// Stand-in for the AWS Mobile SDK for Unity: Amazon.MobileAnalytics.MobileAnalyticsManager (see README.md). No network: answers locally, keeps the recorded events.
using System.Collections.Generic;
using Amazon.Runtime;

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
	public class CustomEvent
	{
		public string EventType;
		public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
		public readonly Dictionary<string, double> Metrics = new Dictionary<string, double>();
		public CustomEvent(string eventType) { EventType = eventType; }
		public void AddAttribute(string attributeName, string attributeValue) { Attributes[attributeName] = attributeValue; }
		public void AddMetric(string metricName, double metricValue) { Metrics[metricName] = metricValue; }
	}

	public class MonetizationEvent : CustomEvent
	{
		public int Quantity;
		public double ItemPrice;
		public string ProductId, Currency, Store, TransactionId;
		public MonetizationEvent() : base("_monetization.purchase") { }
	}

	public class MobileAnalyticsManager
	{
		static readonly Dictionary<string, MobileAnalyticsManager> instances = new Dictionary<string, MobileAnalyticsManager>();
		public string AppId;
		public readonly Dictionary<string, string> ClientContext = new Dictionary<string, string>();
		public readonly List<CustomEvent> Events = new List<CustomEvent>();

		MobileAnalyticsManager(string appId) { AppId = appId; Events.Add(new CustomEvent("_session.start")); }

		/// <summary>
		/// This stub ignores the credential and region and keys instances only by appId, unlike the
		/// SDK, which uses them to sign and send events.
		/// </summary>
		public static MobileAnalyticsManager GetOrCreateInstance(AWSCredentials credential, RegionEndpoint regionEndpoint, string appId)
		{
			MobileAnalyticsManager m;
			if (!instances.TryGetValue(appId ?? "", out m)) instances[appId ?? ""] = m = new MobileAnalyticsManager(appId);
			return m;
		}

		public void AddClientContextCustomAttribute(string key, string value) { ClientContext[key] = value; }
		public void RecordEvent(CustomEvent evt) { Events.Add(evt); }
		public void ResumeSession() { Events.Add(new CustomEvent("_session.resume")); }
		public void PauseSession() { Events.Add(new CustomEvent("_session.pause")); }
	}
}
