/*
 * Fetches the server's current UTC time over REST and hands it to the injected callback, or hands
 * it null on a non-OK status, a transport error, or a body without a usable utcTime entry. Execute
 * retains the command, builds a GET request with app credential, device and locale headers, and
 * sends it. One of the two response handlers then invokes the callback and releases the command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using strange.extensions.command.impl;
using UnityEngine;

namespace Fentaza.Framework
{
    public class GetUTCTimeCommand : Command
    {
        [Inject]
        public IAuthenticationToken token { get; set; }
        [Inject]
        public Action<DateTime?> callback { get; set; }

        private string AppAuthorization
        {
            get { return string.Format("App {0}:{1}", FentazaPlatformSettings.GAME_APP_ID, FentazaPlatformSettings.GAME_APP_SECRET); }
        }

        public override void Execute()
        {
            // Keeps the command alive after Execute returns so the asynchronous handlers can still
            // run; each handler path ends with Release.
            Retain();

            if (Debug.isDebugBuild)
            {
                Debug.Log("[Time] Requesting Server UTC Time");
            }
            
            var url = FentazaPlatformSettings.API_URL + "/api/player/serverTime";
            var restService = injectionBinder.GetInstance<ITTRestService>();
            restService.SetRequest(new Uri(url), TThttpMethod.Get, OnRequestComplete, OnError);
            restService.SetHeader("Authorization", AppAuthorization);
            restService.SetHeader("Device-ID", DeviceInfo.GetUniqueID());
            restService.SetHeader("Language", TTLocale.Language);
            restService.SetHeader("Country", TTLocale.Country);
            restService.Send();
        }

        private void OnRequestComplete(System.Net.HttpStatusCode statusCode, string responseText)
        {
            if(statusCode == System.Net.HttpStatusCode.OK)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("[Time] Request Complete");
                }
                
                try
                {
                    var response = JsonMapper.ToObject(responseText);
                    var utcTime = (string)response["utcTime"];
                    // A time with no offset is taken as UTC, and any offset is converted away: for
                    // example, 14:00 with +02:00 becomes 12:00 with Kind Utc.
                    var dateTime = DateTime.Parse(utcTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

                    if (callback != null)
                        callback(dateTime);
                }
                catch (KeyNotFoundException)
                {
                    // A body lacking the utcTime key ends here, and Fail passes null to the
                    // callback.
                    Fail();
                }
                catch (JsonException)
                {
                    Fail();
                }
            }
            else 
            {
                string errorMessage = statusCode + "-" + responseText;
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("[Time] Cannot get Server Time! " + errorMessage);
                }
				
                Fail();
            }
            
            // Runs after both success and handled failure, so each OK response releases the
            // command once.
            Release();
        }

        private void OnError(string errorMessage)
        {
            Fail();
            Release();
        }

        /// <summary>
        /// Overridden so every Fail call also reports null to the callback, which lets callers tell
        /// failure apart from a time.
        /// </summary>
        public override void Fail()
        {
            base.Fail();
            
            if (callback != null)
                callback(null);
        }
    }
}
