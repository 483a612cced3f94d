/*
 * Asks the push service to register the device and copies the resulting identifiers into the
 * shared model; a null result fails the command. The command stays retained until the service
 * calls back.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace Fentaza.Framework
{
	public class RegisterDeviceToAmazonPushCommand : Command
	{
		[Inject]
		public PushNotificationModel model { get; set; }
		
		[Inject]
		public IPushNotificationService service { get; set; }
		
		public override void Execute()
		{
			Retain();
			service.Register(OnRegistrationComplete);
		}

		private void OnRegistrationComplete(PushNotificationModel model)
		{
			if (model == null)
			{
				Fail();
				Release();
				return;
			}
			
			// Only these three fields are copied, so a cognitoId already stored on the shared
			// model is kept.
			this.model.apnsToken = model.apnsToken;
			this.model.gcmRegistrationId = model.gcmRegistrationId;
			this.model.pushArn = model.pushArn;
			Release();
		}
	}
}
