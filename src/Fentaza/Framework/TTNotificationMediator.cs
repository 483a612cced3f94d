// A class of the publisher's SDK: the mediator beside TTNotificationView on its prefab
// (Fentaza/TTNotificationView, which FentazaSDK.Reward.ShowView opens). It loads the player's items from the publisher's
// server into the view, shows Retry when that fails and reloads on it, and closes the screen on back.
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

namespace Fentaza.Framework
{
	public class TTNotificationMediator : MonoBehaviour
	{
		TTNotificationView view;

		void Start()
		{
			view = GetComponent<TTNotificationView>();
			view.OnRetryClick.AddListener(Load);
			view.OnBackButtonClicked.AddListener(() => Destroy(gameObject));
			Load();
		}

		void Load()
		{
			if (Debug.isDebugBuild) Debug.Log("[Reward] Get Player Items");

			view.IsFailRequest = false;
			view.IsLoading = true;
			var injectionBinder = FentazaContext.Current.injectionBinder;
			ITTRestService client = injectionBinder.GetInstance<ITTRestService>();
			client.SetRequest(new Uri(FentazaPlatformSettings.API_URL + "/api/player/notification"), TThttpMethod.Get, OnRequestComplete, OnError);
			client.SetHeader("Authorization", "Bearer " + injectionBinder.GetInstance<IAuthenticationToken>().membershipToken);
			client.SetHeader("Device-ID", DeviceInfo.GetUniqueID());
			client.SetHeader("Language", TTLocale.Language);
			client.SetHeader("Country", TTLocale.Country);
			client.Send();
		}

		private void OnRequestComplete(HttpStatusCode statusCode, string responseText)
		{
			if (statusCode != HttpStatusCode.OK)
			{
				OnError(statusCode + "-" + responseText);
				return;
			}
			LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(responseText);
			List<TTNotificationItemModel> items = new List<TTNotificationItemModel>();
			for (int i = 0; i < jsonData.Count; i++)
			{
				items.Add(new TTNotificationItemModel { title = (string)jsonData[i]["title"], message = (string)jsonData[i]["message"] });
			}
			view.IsLoading = false;
			view.RefreshScrollViewContent(items);
		}

		private void OnError(string errorMessage)
		{
			if (Debug.isDebugBuild) Debug.LogWarning("[Reward] Cannot Get Player Items! : " + errorMessage);
			view.IsLoading = false;
			view.IsFailRequest = true;
		}
	}
}
