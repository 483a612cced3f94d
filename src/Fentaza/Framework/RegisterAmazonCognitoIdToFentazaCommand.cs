/*
 * Posts the Cognito id from the shared PushNotificationModel to the push register endpoint,
 * authenticating as the app rather than as the player. Every outcome, whether 200 or 201, another
 * status or a transport error, only releases the command and never calls Fail, so the commands
 * that follow still run. It needs the Cognito id to be stored first; otherwise the body carries a
 * null id.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

namespace Fentaza.Framework
{
	public class RegisterAmazonCognitoIdToFentazaCommand : Command
	{
		[Inject]
		public PushNotificationModel model { get; set; }
		
		/// <summary>
		/// Builds the header value as "App", a space, then the two platform settings joined by a
		/// colon.
		/// </summary>
		private string AppAuthorization
		{ get { return string.Format("App {0}:{1}", FentazaPlatformSettings.GAME_APP_ID, FentazaPlatformSettings.GAME_APP_SECRET); } }
	
		public override void Execute()
		{
			Retain();
			SendToFentazaServer();
		}
		
		public void SendToFentazaServer()
		{
			if (Debug.isDebugBuild) Debug.Log("[Amazon] Registering Cognito Id");
			
			Dictionary<string, object> body = new Dictionary<string, object>();
	
			// The body is a JSON object with the single key cognitoId.
			body.Add("cognitoId", model.cognitoId);
	
			byte[] rawData = Encoding.UTF8.GetBytes(LitJson.JsonMapper.ToJson(body));
	
			string url = FentazaPlatformSettings.API_URL + "/api/player/push/register";
			Debug.Log(url);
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
				if (Debug.isDebugBuild) Debug.Log("[Amazon] Register Complete");
				Release();
			}
			else
			{
				string errorMessage = statusCode + "-" + responseText;
				
				if (Debug.isDebugBuild) Debug.LogWarning("[Amazon] Cannot register Cognito Id! : " + errorMessage);
				
				Release();
			}
		}
		
		private void OnError(string errorMessage)
		{
			Release();
		}
	}
}
