// Stand-in for the Unity engine: UnityEngine.Cloud.Analytics (the old Unity Analytics SDK) (see README.md). No network: answers locally, keeps what it was sent.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public enum Gender { Male, Female, Unknown }

	public static class UnityAnalytics
	{
		public static string AppId { get; private set; }
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> CustomEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();
		public static readonly List<object[]> Transactions = new List<object[]>();

		public static void StartSDK(string appId) { AppId = appId; }
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) { CustomEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData)); }
		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature) { Transactions.Add(new object[] { productId, amount, currency, receiptPurchaseData, signature }); }
		public static void SetUserGender(Gender gender) { }
		public static void SetUserBirthYear(int birthYear) { }
	}
}
