/*
 * Sends game analytics to AWS Mobile Analytics. Init builds Cognito credentials for the US East 1
 * region and a MobileAnalyticsManager, and later calls record events through that manager, so Init
 * must run before any send or session call. Purchases become monetization events, and other events
 * become custom events whose values are split into string attributes and numeric metrics. Named
 * timed sessions are kept in a local list; ending one sends a single custom event with its start
 * and end time strings, then removes it from the list.
 */
using UnityEngine;
using Amazon.CognitoIdentity;
using Amazon.Runtime;
using Amazon;
using System;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using LitJson;


using System.Collections.Generic;
using System.Linq;

namespace Fentaza.Framework
{
	public class AmazonMobileAnalyticsService : IAnalyticsService
	{
		MobileAnalyticsManager analyticsManager;
		CognitoAWSCredentials _credentials;

		/// <summary>
		/// Open named sessions. StartSessionEvent keeps names unique ignoring case, which is why
		/// EndSessionEvent can use Single.
		/// </summary>
		private List<AnalyticsSessionEvent> sessionList = new List<AnalyticsSessionEvent>();

		RegionEndpoint regionEndPoint = RegionEndpoint.USEast1;

		string IdentityPoolId { 
			get{
				return FentazaAmazonSettings.IDENTITY_POOL_ID;
			}
		}

		string appId {
			get {
				return FentazaAmazonSettings.APP_ID;
			}
		}

		public void Init ()
		{
			// Adds a UnityInitializer object only when none is in the scene, so repeated Init
			// calls do not create duplicates.
			if(UnityEngine.Object.FindObjectOfType<Amazon.UnityInitializer>() == null) {
				GameObject g = new GameObject ("Unity Initializer");
				g.AddComponent <Amazon.UnityInitializer>();
			}		

			_credentials = new CognitoAWSCredentials(IdentityPoolId, regionEndPoint);

			analyticsManager = MobileAnalyticsManager.GetOrCreateInstance(_credentials, regionEndPoint, appId);

			// Every event from this manager carries the game's app id and the device id as client
			// context attributes.
			analyticsManager.AddClientContextCustomAttribute("app", FentazaPlatformSettings.GAME_APP_ID);
			analyticsManager.AddClientContextCustomAttribute("deviceId", DeviceInfo.GetUniqueID());
		}

		// called after purchase is validated
		public void SendIAPTransactionEvent(string productId, decimal price, string currency, string receipt = null, string signature = null)
		{
			MonetizationEvent monetizationEvent = new MonetizationEvent();
			monetizationEvent.Quantity	= 1;
			monetizationEvent.ItemPrice	= (double) price;
			monetizationEvent.ProductId	= productId;
			monetizationEvent.Currency	= currency;
			monetizationEvent.Store	= "Android"; 

			// The receipt is parsed as JSON. TransactionId is set only when it has an "orders"
			// object with an "orderId" key; otherwise it stays unset.
			if(receipt != null)
			{
				JsonData receiptJson	= JsonMapper.ToObject(receipt);
				if(receiptJson.Keys.Contains("orders"))
				{
					JsonData orderJson	= receiptJson["orders"];
					if(orderJson.Keys.Contains("orderId"))
					{
						monetizationEvent.TransactionId = (string)orderJson["orderId"];
					}
				}

			}

			analyticsManager.RecordEvent(monetizationEvent);
		}

		public void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
		{
			CustomEvent customEvent = new CustomEvent(customEventName);
			if(eventData != null && eventData.Count > 0)
			{
				// Strings and bools become attributes. A DateTime becomes whole seconds since
				// 1970-01-01 as text, so 2 Jan 1970 00:00 gives "86400". Values that isNumeric
				// accepts become metrics, and values of any other type are skipped.
				foreach(KeyValuePair<string, object> keyVal in eventData)
				{
					if(keyVal.Value is string)
					{
						customEvent.AddAttribute(keyVal.Key, (string) keyVal.Value);
					}
					else if(keyVal.Value is DateTime)
					{
						TimeSpan t = (DateTime)keyVal.Value - new DateTime(1970, 1, 1);
						int secondsSinceEpoch = (int)t.TotalSeconds;
						customEvent.AddAttribute(keyVal.Key, secondsSinceEpoch.ToString());
					}
					else if(keyVal.Value is bool)
					{
						customEvent.AddAttribute(keyVal.Key, keyVal.Value.ToString());
					}
					else if(keyVal.Value.isNumeric())
					{
						customEvent.AddMetric(keyVal.Key, Convert.ToDouble(keyVal.Value));
					}

				}
			}

			analyticsManager.RecordEvent(customEvent);
		}

		public void StartSessionEvent(string sessionEventName)
		{
			if(sessionList.Any(item => sessionEventName.Equals(item.id, StringComparison.OrdinalIgnoreCase))) {
				Debug.LogWarning("Session Already Started, Please End First!");
				return;
			}

			Debug.Log("[Unity Analytics] Start Session Event");

			AnalyticsSessionEvent sessionEvent = new AnalyticsSessionEvent(sessionEventName, DateTime.Now.ToString());
			sessionList.Add(sessionEvent);
		}

		public void EndSessionEvent(string sessionEventName)
		{
			if(!sessionList.Any(item => sessionEventName.Equals(item.id, StringComparison.OrdinalIgnoreCase))) {
				Debug.LogWarning("Session Not Started, Please Start Session with this ID!");
				return;
			}

			Debug.Log("[Unity Analytics] End Session Event");
			AnalyticsSessionEvent sessionEvent = sessionList.Single(item => sessionEventName.Equals(item.id, StringComparison.OrdinalIgnoreCase));
			sessionEvent.endTime	= DateTime.Now.ToString();

			// A session named "Level1" is reported as custom event "Level1-sessionEvent". Both
			// times are strings, so they are added as attributes.
			SendCustomEvent(sessionEventName + "-sessionEvent", new Dictionary<string, object>(){
				{ "startTime", sessionEvent.startTime },
				{ "endTime", sessionEvent.endTime }
			});
			sessionList.Remove(sessionEvent);
		}

		public void ClearAllSessionEvent()
		{
			// Iterates a copy because EndSessionEvent removes each entry from sessionList. Each
			// open session is ended and reported before the list is cleared.
			foreach(var sessionEvent in sessionList.ToList())
			{
				EndSessionEvent(sessionEvent.id);
			}
			sessionList.Clear();
		}

		public void SendUserGender(GenderEnum gender)
		{
		}
		public void SendUserBirthYear(int birthYear)
		{
		}

		public void ResumeGameSession()
		{
			// Guards against calls before Init, when analyticsManager is still null.
			if(analyticsManager != null)
			{
				analyticsManager.ResumeSession();
			}
		}

		public void PauseGameSession()
		{
			if(analyticsManager != null)
			{
				analyticsManager.PauseSession();
			}
		}
	}
}
