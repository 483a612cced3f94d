/*
 * Strange command that deletes a named cloud save file by sending an authenticated HTTP DELETE to
 * the player saves API. The command is retained while the request is in flight and released in
 * both the response and error handlers. The callback gets true only for a 204 No Content reply.
 * Any other status or a transport error goes through Fail, which passes false.
 */
using UnityEngine;
using Fentaza;
using LitJson;
using System;
using System.Net;

namespace Fentaza.Framework
{
	public class DeleteSaveCommand : strange.extensions.command.impl.Command
	{
		[Inject]
		public IAuthenticationToken token{ get; set; }
		[Inject]
		public string fileName{ get; set; }
		[Inject]
		public Action<bool> callback{ get; set; }

		public override void Execute ()
		{
			Retain ();

			if(UnityEngine.Debug.isDebugBuild)
			{
				Debug.Log("[Cloud Save] Delete Save File");
			}

			// For fileName "slot1" this is API_URL followed by "/api/player/saves?fileName=slot1";
			// the name is appended as is.
			string persistentSaveUrl = FentazaPlatformSettings.API_URL + "/api/player/saves?fileName=" + fileName;

			var restService = injectionBinder.GetInstance<ITTRestService>();

			restService.SetRequest (new Uri (persistentSaveUrl), TThttpMethod.Delete, OnRequestComplete, OnError);
			restService.SetHeader ("Authorization", "Bearer " + token.membershipToken);
			restService.SetHeader ("Device-ID", DeviceInfo.GetUniqueID ());
			restService.SetHeader("Language", TTLocale.Language);
			restService.SetHeader("Country", TTLocale.Country);
			restService.Send ();
		}

		private void OnRequestComplete(HttpStatusCode statusCode, string responseText)
		{
			if(statusCode == HttpStatusCode.NoContent)
			{
				if(UnityEngine.Debug.isDebugBuild)
				{
					Debug.Log("[Cloud Save] Delete Success");
				}
				if(callback != null)
				{
					callback(true);
				}
			}
			else
			{
				string statusError = statusCode + "-" + responseText;
				if(UnityEngine.Debug.isDebugBuild)
				{
					Debug.LogWarning("[Cloud Save] Delete Fail! : " + statusError);
				}

				Fail ();
			}

			Release ();
		}

		private void OnError(string errorMessage)
		{
			Fail();
			Release ();
		}

		public override void Fail ()
		{
			base.Fail ();
			if(callback != null)
			{
				callback(false);
			}
		}
	}
}
