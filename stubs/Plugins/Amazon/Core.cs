// Stand-in for the AWS Mobile SDK for Unity: Amazon.RegionEndpoint, Amazon.UnityInitializer, Amazon.Runtime, Amazon.CognitoIdentity (see README.md). No network: answers locally with generated ids.
using System;
using UnityEngine;
using Amazon.Runtime;

namespace Amazon
{
	public class RegionEndpoint
	{
		public string SystemName;
		RegionEndpoint(string systemName) { SystemName = systemName; }
		/// <summary>
		/// Only two regions exist in this stub, unlike the SDK's RegionEndpoint, which has one
		/// field for each AWS region.
		/// </summary>
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1"), APSoutheast1 = new RegionEndpoint("ap-southeast-1");
	}

	public class UnityInitializer : MonoBehaviour
	{
		void Awake() { DontDestroyOnLoad(gameObject); }
	}
}

namespace Amazon.Runtime
{
	public abstract class AWSCredentials { }

	public class AmazonServiceResult<TRequest, TResponse>
	{
		public TRequest Request;
		public TResponse Response;
		public Exception Exception;
	}

	public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);
}

namespace Amazon.CognitoIdentity
{
	public class AmazonCognitoIdentityResult<T>
	{
		public T Response;
		public Exception Exception;
	}

	public delegate void AmazonCognitoIdentityCallback<T>(AmazonCognitoIdentityResult<T> result);

	public class CognitoAWSCredentials : AWSCredentials
	{
		public string IdentityPoolId;
		public RegionEndpoint Region;
		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { IdentityPoolId = identityPoolId; Region = region; }

		public void GetIdentityIdAsync(AmazonCognitoIdentityCallback<string> callback)
		{
			string key = "CognitoIdentity:" + IdentityPoolId, id = PlayerPrefs.GetString(key, "");
			if (id == "") { PlayerPrefs.SetString(key, id = Region.SystemName + ":" + Guid.NewGuid()); PlayerPrefs.Save(); }
			callback(new AmazonCognitoIdentityResult<string> { Response = id });
		}
	}
}

namespace AWSSDK.Examples
{
	public static class GCM
	{
		static string regId;
		// The host sets unavailable for a device that cannot register (no registration id).
		public static bool unavailable;
		public static void Register(Action<string> onRegistered, string senderId) { onRegistered(unavailable ? null : regId ?? (regId = "gcm:" + senderId + ":" + Guid.NewGuid().ToString("N"))); }
	}
}
