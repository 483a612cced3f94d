/*
 * Unity Analytics backend for the analytics service interface. Init starts the SDK with the
 * configured project id, and purchases, custom events, gender and birth year are forwarded to
 * UnityAnalytics unchanged. Named timed sessions are kept in a local list, unique ignoring case;
 * ending one sends a "<name>-sessionEvent" custom event with start and end time strings, then
 * removes it. Pause and resume do nothing here.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine.Cloud.Analytics;

namespace Fentaza.Framework
{
	public class UnityAnalyticsService : IAnalyticsService
	{
		// UA = Unity Analytics

		private List<AnalyticsSessionEvent> sessionList = new List<AnalyticsSessionEvent>();

		public void Init ()
		{
			Debug.Log("[Unity Analytics] Init Analytics");
			// Uses the Android project id from settings on every platform, and clears any sessions
			// left from an earlier Init.
			UnityAnalytics.StartSDK(FentazaAnalyticsSettings.UnityAnalyticsID);
			sessionList.Clear();
		}

		// called after purchase is validated
		public void SendIAPTransactionEvent(string productId, decimal price, string currency, string receipt = null, string signature = null)
		{
			Debug.Log("[Unity Analytics] Send IAP Event");
			UnityAnalytics.Transaction(productId, price, currency, receipt, signature);
		}

		public void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
		{
			Debug.Log("[Unity Analytics] Send Custom Event " + customEventName);
			UnityAnalytics.CustomEvent(customEventName, eventData);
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
			// Single cannot find two matches, because StartSessionEvent refuses a name that is
			// already open in any letter case.
			AnalyticsSessionEvent sessionEvent = sessionList.Single(item => sessionEventName.Equals(item.id, StringComparison.OrdinalIgnoreCase));
			sessionEvent.endTime	= DateTime.Now.ToString();

			SendCustomEvent(sessionEventName + "-sessionEvent", new Dictionary<string, object>(){
				{ "startTime", sessionEvent.startTime },
				{ "endTime", sessionEvent.endTime }
			});
			sessionList.Remove(sessionEvent);
		}

		public void ClearAllSessionEvent()
		{
			// Iterates a copy because EndSessionEvent removes entries from sessionList while the
			// loop runs.
			foreach(var sessionEvent in sessionList.ToList())
			{
				EndSessionEvent(sessionEvent.id);
			}
			sessionList.Clear();
		}

		public void SendUserGender(GenderEnum gender)
		{
			Debug.Log("[Unity Analytics] Send User Gender");
			// The cast is by underlying value, so GenderEnum's members must line up with Unity's
			// Gender values.
			UnityAnalytics.SetUserGender((UnityEngine.Cloud.Analytics.Gender)gender);
		}
		public void SendUserBirthYear(int birthYear)
		{
			Debug.Log("[Unity Analytics] Send User Birth year");
			UnityAnalytics.SetUserBirthYear(birthYear);
		}

		public void ResumeGameSession()
		{
			// Unity Analytics auto handle the session
		}

		public void PauseGameSession()
		{
			// Unity Analytics auto handle the session
		}
	}
}
