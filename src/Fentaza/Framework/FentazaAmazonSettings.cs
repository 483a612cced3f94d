// Settings of the publisher's SDK: the game's Amazon (Cognito, SNS, Mobile Analytics) ids.
namespace Fentaza.Framework
{
	public static class FentazaAmazonSettings
	{
		public const string IDENTITY_POOL_ID = "us-east-1:00000000-0000-0000-0000-000000000000";
		public const string APP_ID = "game-mobile-analytics";
		public const string GOOGLE_CONSOLE_PROJECT_ID = "000000000000";
		public const string APPLICATION_ARN = "arn:aws:sns:ap-southeast-1:000000000000:app/GCM/game";
	}
}
