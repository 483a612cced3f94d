/*
 * Registers an Android device for push through GCM, then creates an Amazon SNS platform endpoint
 * for that token and returns the endpoint ARN through a callback; Unregister deletes that endpoint
 * again. Both paths share one SNS client, built on first use: Cognito credentials come from the US
 * East 1 region, while SNS itself is called in Asia Pacific Southeast 1. endpointArn is the only
 * state linking the two paths, so Unregister does nothing until a Register call has created an
 * endpoint. Call Init first so the SDK's Unity initializer object exists.
 */
using UnityEngine;
using System;
using Amazon.SimpleNotificationService;
using Amazon.Runtime;
using Amazon.SimpleNotificationService.Model;
using Amazon.CognitoIdentity;

namespace Fentaza.Framework
{
	public class AmazonPushNotificationService : IPushNotificationService
	{
		[Inject]
		public IRoutineRunner routine { get; set; }
		
		/// <summary>
		/// Set only when endpoint creation succeeds; Unregister reads it to pick the endpoint to
		/// delete.
		/// </summary>
		private string endpointArn;
        private IAmazonSimpleNotificationService _snsClient;
        private Amazon.RegionEndpoint snsRegion = Amazon.RegionEndpoint.APSoutheast1;
	    
	    /// <summary>
	    /// The client is created on the first read and reused, so Register and Unregister talk to
	    /// the same client.
	    /// </summary>
	    private IAmazonSimpleNotificationService SnsClient
	    {
	        get
	        {
	            if (_snsClient == null)
	            {
	                // Temporary credentials of the identity pool, so the app carries no key pair.
	                _snsClient = new AmazonSimpleNotificationServiceClient( new CognitoAWSCredentials(FentazaAmazonSettings.IDENTITY_POOL_ID, Amazon.RegionEndpoint.USEast1), snsRegion);
	            }
	            return _snsClient;
	        }
	    }
	    
		/// <summary>
		/// Adds a scene object carrying Amazon.UnityInitializer only when none is found, so
		/// repeated calls leave at most one.
		/// </summary>
		public void Init()
		{
			if ( GameObject.FindObjectOfType<Amazon.UnityInitializer>() == null )
			{
				GameObject go = new GameObject("Unity Initializer");
				go.AddComponent<Amazon.UnityInitializer>();
			}
		}
		
		/// <summary>
		/// Always takes the Android path, whatever the platform.
		/// </summary>
		public void Register(DelegateRegisterPushNotificationComplete callback)
		{
			Debug.Log("[Push Notification] Registering Device");
			RegisterAndroid(callback);
		}
		
		
		public void Unregister()
		{
			if (!string.IsNullOrEmpty(endpointArn))
			{					
				SnsClient.DeleteEndpointAsync(new DeleteEndpointRequest(){EndpointArn = endpointArn, 
					}, resultObject =>
				{
					if (resultObject.Exception == null)
					{
						Debug.Log("Deleted the endpoint. You will not get any new notifications");
					}
				});
			}
		}
		
		/// <summary>
		/// Calls back with null when no project id is configured or when GCM returns an empty id;
		/// after a successful endpoint creation it calls back with the ARN and the GCM id, and
		/// leaves the APNs and Cognito fields empty.
		/// </summary>
		private void RegisterAndroid(DelegateRegisterPushNotificationComplete callback)
		{
			if (string.IsNullOrEmpty(FentazaAmazonSettings.GOOGLE_CONSOLE_PROJECT_ID))
			{
				Debug.LogWarning("[Push Notification] : Empty Google Console Id, Cancelling registration");
				if (callback != null) callback(null);
				return;
			}
			
			AWSSDK.Examples.GCM.Register(( regId ) =>
			{
				if (string.IsNullOrEmpty(regId))
				{
					Debug.LogWarning("[Push Notification] : Failed get registration Id");
					if (callback != null) callback(null);
					return;
				}
				if (Debug.isDebugBuild) Debug.Log( string.Format("Your registration Id is = {0}" , regId));
				
				// Attaches the device's unique id as user data, so the endpoint can be matched to
				// this device.
				SnsClient.CreatePlatformEndpointAsync(new CreatePlatformEndpointRequest(){
					Token = regId,
						PlatformApplicationArn = FentazaAmazonSettings.APPLICATION_ARN,
						CustomUserData = DeviceInfo.GetUniqueID()
					}, resultObject =>
				{
					if (resultObject.Exception == null)
					{
						CreatePlatformEndpointResponse response = resultObject.Response;
						endpointArn = response.EndpointArn;
						if (Debug.isDebugBuild) Debug.Log( string.Format("Platform endpoint arn is = {0}" , response.EndpointArn));
						
						if (callback != null) callback(new PushNotificationModel(){
							pushArn = endpointArn,
							gcmRegistrationId = regId,
							apnsToken = string.Empty,
							cognitoId = string.Empty
						});
					}
				});
			}, FentazaAmazonSettings.GOOGLE_CONSOLE_PROJECT_ID );
		}
	}
}
