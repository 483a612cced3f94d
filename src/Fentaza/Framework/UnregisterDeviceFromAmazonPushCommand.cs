/*
 * Calls the push service's Unregister and finishes at once without Retain, as that call takes no
 * callback.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace Fentaza.Framework
{
	public class UnregisterDeviceFromAmazonPushCommand : Command
	{
		[Inject]
		public IPushNotificationService service { get; set; }
		
		public override void Execute()
		{
			service.Unregister();
		}
	}
}
