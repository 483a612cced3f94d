/*
 * Sends an authenticated DELETE for one player address, named by its objectID in the URL, and
 * reports the outcome through the injected Action<bool>. Retain keeps the command alive while the
 * request runs, and every completion path ends in Release. A status other than success or a
 * transport error goes through the overridden Fail, which calls back with false.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System;
using System.Net;

namespace Fentaza.Framework
{
	public class DestroyPlayerAddressCommand : Command
	{
		[Inject]
        public IAuthenticationToken token { get;set; }
        
        [Inject]
        public TTAddressModel playerAddress { get; set; }

		[Inject]
		public Action<bool> callback { get; set; }
		
		public override void Execute()
		{
			// Without this, the command would be released when Execute returns, before the
			// response arrives.
			Retain();
			
			if(Debug.isDebugBuild) Debug.Log("[Address] Destroy Player Address");
		
			var url = FentazaPlatformSettings.API_URL + "/api/player/address/" + playerAddress.objectID;
		
			ITTRestService client = injectionBinder.GetInstance<ITTRestService>();
			client.SetRequest( new Uri(url), TThttpMethod.Delete, OnRequestComplete, OnError);
			client.SetHeader("Authorization", "Bearer " + token.membershipToken);
			client.SetHeader("Device-ID", DeviceInfo.GetUniqueID() );
			client.SetHeader("Language", TTLocale.Language );
			client.SetHeader("Country", TTLocale.Country );
			client.Send();
		}
	
		private void OnRequestComplete(HttpStatusCode statusCode, string responseText)
        {
            // Both 200 and 204 count as success; any other status, for example 404, goes to Fail.
            if ( statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.NoContent)
            {
            	if (Debug.isDebugBuild) Debug.Log("[Address] Success Destroy Player Address");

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
		/// Any call to Fail, including the two handlers above, runs the base failure handling and
		/// then calls back with false.
		/// </summary>
		public override void Fail()
		{
			base.Fail();
			
			if (callback != null) callback(false);
		}
	}
}
