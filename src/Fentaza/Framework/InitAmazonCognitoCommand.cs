/*
 * Gets the device's Amazon Cognito identity id from the configured identity pool and stores it on
 * the shared PushNotificationModel, where later commands read it. The command stays retained until
 * the asynchronous lookup returns. On an error cognitoId is left unchanged, but Release still
 * runs, so the command finishes without failing.
 */
using UnityEngine;
using strange.extensions.command.impl;
using Amazon.CognitoIdentity;

namespace Fentaza.Framework
{
	public class InitAmazonCognitoCommand : Command
	{
		[Inject]
		public PushNotificationModel model { get; set; }
		
		private string IdentityPoolId
		{ get { return FentazaAmazonSettings.IDENTITY_POOL_ID; } }
	
		private string appId
		{ get { return FentazaAmazonSettings.APP_ID; } }
	
		private CognitoAWSCredentials _credentials;
	    private Amazon.RegionEndpoint regionEndPoint = Amazon.RegionEndpoint.USEast1;
		
		public override void Execute()
		{
			if (Debug.isDebugBuild) Debug.Log("[Amazon] Init Cognito");
			
			Retain();
			// Init must come first because GetCognitoId reads _credentials, which Init creates.
			Init();
			GetCognitoId();
		}
		
		private void Init()
		{
			if ( GameObject.FindObjectOfType<Amazon.UnityInitializer>() == null )
			{
				GameObject go = new GameObject("Unity Initializer");
				go.AddComponent<Amazon.UnityInitializer>();
			}
			_credentials = new CognitoAWSCredentials( IdentityPoolId, regionEndPoint);
		}
	
		public void GetCognitoId()
		{
			_credentials.GetIdentityIdAsync(result =>
			{
				if ( result.Exception == null )
				{
					if (Debug.isDebugBuild) Debug.Log("Cognito Id: " + result.Response);
					model.cognitoId = result.Response;
				}
				Release();
			});
		}
	}
}
