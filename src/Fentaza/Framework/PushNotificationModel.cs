/*
 * Holds the push identifiers that the Cognito, registration and subscribe commands share.
 */
namespace Fentaza.Framework
{
	public class PushNotificationModel
	{
		public string cognitoId { get; set; }
		public string pushArn { get; set; }
		public string apnsToken { get; set; }
		public string gcmRegistrationId { get; set; }
	}
}
