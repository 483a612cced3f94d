/*
 * Strange command that fetches a named cloud save file with an authenticated HTTP GET to the
 * player saves API, retaining itself until the response or error handler releases it. Status 200
 * or 304 passes the response body to the callback. Any other status or a transport error goes
 * through Fail, which passes null, so callers tell failure from data by checking for null.
 */
using UnityEngine;
using Fentaza;
using LitJson;
using System;
using System.Net;

namespace Fentaza.Framework
{
	public class DownloadSaveCommand : strange.extensions.command.impl.Command
	{
		[Inject]
		public IAuthenticationToken token{ get; set; }
		[Inject]
		public string fileName{ get; set; }
		[Inject]
		public Action<string> callback{ get; set; }

		public override void Execute ()
		{
			Retain ();

			if(UnityEngine.Debug.isDebugBuild)
			{
				Debug.Log("[Cloud Save] Download Save File");
			}

			string persistentSaveUrl = FentazaPlatformSettings.API_URL + "/api/player/saves?fileName=" + fileName;

			var restService = injectionBinder.GetInstance<ITTRestService>();

			restService.SetRequest (new Uri (persistentSaveUrl), TThttpMethod.Get, OnRequestComplete, OnError);
			restService.SetHeader ("Authorization", "Bearer " + token.membershipToken);
			restService.SetHeader ("Device-ID", DeviceInfo.GetUniqueID ());
			restService.SetHeader("Language", TTLocale.Language);
			restService.SetHeader("Country", TTLocale.Country);
			restService.Send ();
		}

		private void OnRequestComplete(HttpStatusCode statusCode, string responseText)
		{
			// A 304 Not Modified reply counts as success, and its response text is passed on
			// unchanged.
			if(statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.NotModified)
			{
				if(UnityEngine.Debug.isDebugBuild)
				{
					Debug.Log("[Cloud Save] Download Success");
				}
				if(callback != null)
				{
					callback(responseText);
				}
			}
			else
			{
				string statusError = statusCode + "-" + responseText;
				if(UnityEngine.Debug.isDebugBuild)
				{
					Debug.LogWarning("[Cloud Save] Download Fail! : " + statusError);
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

		/// <summary>
		/// Overrides Fail so every failure path also reports null to the callback.
		/// </summary>
		public override void Fail ()
		{
			base.Fail ();
			if(callback != null)
			{
				callback(null);
			}
		}
	}
}
