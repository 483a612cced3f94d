/*
 * Fetches the player's address list with an authenticated GET, parses the JSON array into
 * TTAddressModel objects and stores the whole list on the injected profile before calling back
 * with true. A status other than 200 or 304, a transport error, or a parse exception goes through
 * Fail, which calls back with false. The command is retained for the request and released once on
 * each path.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System;
using System.Collections.Generic;
using System.Net;

namespace Fentaza.Framework
{
	public class GetListPlayerAddressCommand : Command
	{
		[Inject]
	    public IAuthenticationToken token { get; set; }
	    
		[Inject]
	    public ITTPlayerProfile playerProfile { get; set; }
	    
		[Inject]
		public Action<bool> callback { get; set; }
		
		public override void Execute()
		{
			Retain();
			
			if(Debug.isDebugBuild) Debug.Log("[Address] Get Player Address");
		
			var url = FentazaPlatformSettings.API_URL + "/api/player/address";
		
			ITTRestService client = injectionBinder.GetInstance<ITTRestService>();
			client.SetRequest( new Uri(url), TThttpMethod.Get, OnRequestComplete, OnError);
			client.SetHeader("Authorization", "Bearer " + token.membershipToken);
			client.SetHeader("Device-ID", DeviceInfo.GetUniqueID() );
			client.SetHeader("Language", TTLocale.Language );
			client.SetHeader("Country", TTLocale.Country );
			client.Send();
		}
	
		private void OnRequestComplete(HttpStatusCode statusCode, string responseText)
        {
            // A 304 Not Modified is treated like 200, and its responseText is still parsed.
            if ( statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.NotModified)
            {
            	if (Debug.isDebugBuild) Debug.Log("[Address] Success Get Player Address");
            	
				List<TTAddressModel> addresses = new List<TTAddressModel>();
				
				// A body that is not JSON, not a list of records, or a record missing a key fails.
				// The profile is assigned only after every item parsed, so it stays unchanged then.
				try
				{
					LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(responseText);
	
					// An empty array gives an empty list, which still replaces the profile's
					// addresses and reports success.
					for (int i = 0; i < jsonData.Count; i++) 
					{
						addresses.Add( new TTAddressModel(jsonData[i]) );
					}
				
					playerProfile.Addresses = addresses;
					
					if (callback != null) callback(true);
				}
				catch(System.Collections.Generic.KeyNotFoundException)
				{
					Fail();
				}
				catch(LitJson.JsonException)
				{
					Fail();
				}
				catch(InvalidOperationException)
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
		/// Any call to Fail, from the status branch, the catch blocks or OnError, calls back with
		/// false.
		/// </summary>
		public override void Fail()
		{
			base.Fail();
			
			if (callback != null) callback(false);
		}
	}
}
