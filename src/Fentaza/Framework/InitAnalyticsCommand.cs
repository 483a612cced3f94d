/*
 * Strange command that initializes both analytics backends, resolved by their AnalyticsProvider
 * injection names, with Amazon first and then Unity.
 */
using UnityEngine;

namespace Fentaza.Framework
{
	public class InitAnalyticsCommand : strange.extensions.command.impl.Command
	{
		[Inject(AnalyticsProvider.Amazon)]
		public IAnalyticsService amazonAnalyticsService{get;set;}

		[Inject(AnalyticsProvider.Unity)]
		public IAnalyticsService unityAnalyticsService{get;set;}

		public override void Execute ()
		{
			Debug.Log("Initiating Analytics System");

			Retain();

			amazonAnalyticsService.Init();
			unityAnalyticsService.Init();

			Release();
		}
	}
}
