/*
 * Posts a new player address, serialized to UTF-8 JSON from the injected model, and passes the
 * server's copy, parsed from the response, to Action<TTAddressModel>. Only 201 Created counts as
 * success. Any other status or a transport error goes through Fail, which calls back with null, so
 * callers detect failure by a null address. Retain holds the command until the response, and each
 * path releases it once.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

namespace Fentaza.Framework
{
	public class PostCreatePlayerAddressCommand : Command
	{
		[Inject]
        public IAuthenticationToken token { get;set; }
        
        [Inject]
        public TTAddressModel playerAddress { get; set; }

		[Inject]
		public Action<TTAddressModel> callback { get; set; }
		
		public override void Execute()
		{
			Retain();
			
			if(Debug.isDebugBuild) Debug.Log("[Address] Create Player Address");
		
			byte[] rawData = Encoding.UTF8.GetBytes( LitJson.JsonMapper.ToJson( playerAddress ) );
		
			var url = FentazaPlatformSettings.API_URL + "/api/player/address";
		
			ITTRestService client = injectionBinder.GetInstance<ITTRestService>();
			client.SetRequest( new Uri(url), TThttpMethod.Post, OnRequestComplete, OnError);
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
            // A 200 OK is a failure here, unlike in the list and update commands.
            if ( statusCode == HttpStatusCode.Created )
            {
            	if (Debug.isDebugBuild) Debug.Log("[Address] Address Created");
				LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(responseText);
            	
				// If building the model throws KeyNotFoundException, Fail sends null to the
				// callback instead of an address.
				try
				{
					TTAddressModel address = new TTAddressModel(jsonData);
					if (callback != null) callback(address);
				}
				catch(System.Collections.Generic.KeyNotFoundException)
				{
					Fail();
				}
            }
            else
            {
            	string errorMessage = statusCode + "-" + responseText;
                
            if (Debug.isDebugBuild) Debug.LogWarning("[Address] Cannot Create Address! : " + errorMessage);
            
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
		/// Failure is signalled to the callback as a null address.
		/// </summary>
		public override void Fail()
		{
			base.Fail();
			
			if (callback != null) callback(null);
		}
	}
}
