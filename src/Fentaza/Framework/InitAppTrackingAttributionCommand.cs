/*
 * Strange command that initializes the injected attribution service, logging the step only in
 * debug builds.
 */
using UnityEngine;

namespace Fentaza.Framework
{
	public class InitAppTrackingAttributionCommand : strange.extensions.command.impl.Command
	{
		[Inject]
		public IAppTrackingAttributionService service{get;set;}

		public override void Execute ()
		{
			if(UnityEngine.Debug.isDebugBuild)
			{
				Debug.Log("[App Tracking and Attribution] Init");
			}
				
			service.Init();
		}
	}
}
