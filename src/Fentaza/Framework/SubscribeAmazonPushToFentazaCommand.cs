/*
 * Posts the whole shared PushNotificationModel as JSON to the push subscribe endpoint, with app
 * authorization. Without a push ARN it releases at once and sends nothing. Any response or
 * transport error also just releases the command, and no failure is reported. It depends on the
 * registration command having stored pushArn first.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System;
using System.Text;
using System.Net;

namespace Fentaza.Framework
{
	public class SubscribeAmazonPushToFentazaCommand : Command
	{
		[Inject]
		public PushNotificationModel model { get; set; }
		
		private string AppAuthorization
		{ get { return string.Format("App {0}:{1}", FentazaPlatformSettings.GAME_APP_ID, FentazaPlatformSettings.GAME_APP_SECRET); } }
	
		public override void Execute()
		{
			Retain();
			
			if (Debug.isDebugBuild) Debug.Log("[Push] Subscribe Arn To Fentaza");
			
			// A null ARN and an empty ARN both skip the request.
			if (string.IsNullOrEmpty(model.pushArn))
			{
				if (Debug.isDebugBuild) Debug.LogWarning("[Push] No Arn!, Cancelling Subcribe");
				Release();
				return;
			}
			
			Debug.Log(LitJson.JsonMapper.ToJson(model));
			byte[] rawData = Encoding.UTF8.GetBytes( LitJson.JsonMapper.ToJson( model ) );
			
			string url = FentazaPlatformSettings.API_URL + "/api/player/push/subscribe";
			ITTRestService client = injectionBinder.GetInstance<ITTRestService>();
			client.SetRequest( new Uri(url), TThttpMethod.Post, OnRequestComplete, OnError);
			client.SetHeader("Authorization", AppAuthorization);
			client.SetHeader("Content-Type", "application/json");
			client.SetHeader("Device-ID", DeviceInfo.GetUniqueID() );
			client.SetHeader("Language", TTLocale.Language );
			client.SetHeader("Country", TTLocale.Country );
			client.RawData = rawData;
			client.Send();
		}

		private void OnRequestComplete(HttpStatusCode statusCode, string responseText)
		{
			if ( statusCode == HttpStatusCode.Created || statusCode == HttpStatusCode.OK)
			{
				if (Debug.isDebugBuild) Debug.Log("[Push] Subscribe Complete");
			}
			else
			{
				string errorMessage = statusCode + "-" + responseText;
				
				if (Debug.isDebugBuild) Debug.LogWarning("[Push] Cannot Subscribe! : " + errorMessage);
			}
			Release();
		}
         
        private void OnError(string errorMessage)
        {
        	Release();
        }
	}
}
