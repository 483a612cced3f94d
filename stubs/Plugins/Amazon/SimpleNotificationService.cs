// Stand-in for the AWS Mobile SDK for Unity: Amazon.SimpleNotificationService (see README.md). No network: answers locally with generated ids; endpoints kept in a list.
using System;
using System.Collections.Generic;
using Amazon.Runtime;
using Amazon.SimpleNotificationService.Model;

namespace Amazon.SimpleNotificationService.Model
{
	public class CreatePlatformEndpointRequest { public string Token, PlatformApplicationArn, CustomUserData; }
	public class CreatePlatformEndpointResponse { public string EndpointArn; }
	public class DeleteEndpointRequest { public string EndpointArn; }
	public class DeleteEndpointResponse { }
}

namespace Amazon.SimpleNotificationService
{
	public interface IAmazonSimpleNotificationService
	{
		void CreatePlatformEndpointAsync(CreatePlatformEndpointRequest request, AmazonServiceCallback<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse> callback);
		void DeleteEndpointAsync(DeleteEndpointRequest request, AmazonServiceCallback<DeleteEndpointRequest, DeleteEndpointResponse> callback);
	}

	public class AmazonSimpleNotificationServiceClient : IAmazonSimpleNotificationService
	{
		public static readonly Dictionary<string, CreatePlatformEndpointRequest> Endpoints = new Dictionary<string, CreatePlatformEndpointRequest>();
		readonly RegionEndpoint region;
		/// <summary>
		/// The access keys are ignored in this stub.
		/// </summary>
		public AmazonSimpleNotificationServiceClient(string awsAccessKeyId, string awsSecretAccessKey, RegionEndpoint region) { this.region = region; }
		public AmazonSimpleNotificationServiceClient(AWSCredentials credentials, RegionEndpoint region) { this.region = region; }

		public void CreatePlatformEndpointAsync(CreatePlatformEndpointRequest request, AmazonServiceCallback<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse> callback)
		{
			// This stub makes a new ARN on every call, even for a token already registered. SNS
			// instead returns the existing endpoint's ARN for the same token and attributes.
			string arn = "arn:aws:sns:" + region.SystemName + ":000000000000:endpoint/GCM/" + Guid.NewGuid();
			Endpoints[arn] = request;
			callback(new AmazonServiceResult<CreatePlatformEndpointRequest, CreatePlatformEndpointResponse> { Request = request, Response = new CreatePlatformEndpointResponse { EndpointArn = arn } });
		}

		public void DeleteEndpointAsync(DeleteEndpointRequest request, AmazonServiceCallback<DeleteEndpointRequest, DeleteEndpointResponse> callback)
		{
			Endpoints.Remove(request.EndpointArn);
			callback(new AmazonServiceResult<DeleteEndpointRequest, DeleteEndpointResponse> { Request = request, Response = new DeleteEndpointResponse() });
		}
	}
}
