/*
 * Sends the injected address as UTF-8 JSON in an authenticated PUT to the URL built from its
 * objectID and reports the outcome as a bool. Both 200 and 304 count as success; other statuses
 * and transport errors go through Fail, which calls back with false. The command is retained
 * during the request and released on every path.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System;
using System.Text;
using System.Net;

namespace Fentaza.Framework
{
	public class PutUpdatePlayerAddressCommand : Command
	{
		[Inject]
        public IAuthenticationToken token { get;set; }
        
        [Inject]
        public TTAddressModel playerAddress { get; set; }
	    
		[Inject]
		public Action<bool> callback { get; set; }
		
		public override void Execute()
		{
			Retain();
			
			if(Debug.isDebugBuild) Debug.Log("[Address] Update Player Address");
		
			byte[] rawData = Encoding.UTF8.GetBytes( LitJson.JsonMapper.ToJson( playerAddress ) );
		
			// The objectID must already be set, since it names the record on the server.
			var url = FentazaPlatformSettings.API_URL + "/api/player/address/" + playerAddress.objectID;
		
			ITTRestService client = injectionBinder.GetInstance<ITTRestService>();
			client.SetRequest( new Uri(url), TThttpMethod.Put, OnRequestComplete, OnError);
			client.SetHeader("Authorization", "Bearer " + token.membershipToken);
			client.SetHeader("Content-Type", "application/json");
			client.SetHeader("Device-ID", DeviceInfo.GetUniqueID() );
			client.SetHeader("Language", TTLocale.Language );
			client.SetHeader("Country", TTLocale.Country );
			client.RawData = rawData;
			client.Send();
		}
	
		private void OnRequestComplete(HttpStatusCode statusCode, string responseText)
        {
            if ( statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.NotModified)
            {
            	if (Debug.isDebugBuild) Debug.Log("[Address] Address Updated");

            	if (callback != null) callback(true);
            }
            else
            {
            	string errorMessage = statusCode + "-" + responseText;
                
            if (Debug.isDebugBuild) Debug.LogWarning("[Address] Cannot Update Address! : " + errorMessage);
            
                Fail();
            }
            
            Release();
        }
	
	    private void OnError(string errorMessage)
        {
            Fail();
            Release();
        }
	   
		/// <summary>
		/// Any call to Fail runs the base failure handling and then calls back with false.
		/// </summary>
		public override void Fail()
		{
			base.Fail();
			
			if (callback != null) callback(false);
		}
	   
	}
}
