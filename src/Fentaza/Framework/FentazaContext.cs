// A class of the publisher's SDK: the Strange context FentazaSDK starts. It maps each signal to its commands
// and binds what they inject; offline (the SDK prefab's setting), the address signals run the mock commands. Current is the
// last one started.
using System;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Fentaza.Framework
{
	/// <summary>
	/// Each signal's type parameters are the arguments it is dispatched with and that its bound
	/// command receives; the Action parameters are callbacks for the result.
	/// </summary>
	public class DownloadSaveSignal : Signal<string, Action<string>> {}
	public class DeleteSaveSignal : Signal<string, Action<bool>> {}
	public class GetListPlayerAddressSignal : Signal<Action<bool>> {}
	public class PostCreatePlayerAddressSignal : Signal<TTAddressModel, Action<TTAddressModel>> {}
	public class PutUpdatePlayerAddressSignal : Signal<TTAddressModel, Action<bool>> {}
	public class DestroyPlayerAddressSignal : Signal<TTAddressModel, Action<bool>> {}
	/// <summary>
	/// These two carry no arguments; Launch dispatches both.
	/// </summary>
	public class InitAnalyticsSignal : Signal {}
	public class InitAppTrackingAttributionSignal : Signal {}

	public class FentazaContext : MVCSContext
	{
		/// <summary>
		/// Set in the constructor before Start, so it already points at this context while bindings
		/// are mapped; FentazaSDK.Analytics reads it, and a later context replaces it.
		/// </summary>
		public static FentazaContext Current { get; private set; }
		readonly bool offline;

		public FentazaContext(MonoBehaviour view = null, bool offline = false) : base(view, false)
		{
			// Start runs mapBindings, which reads offline, so the field is assigned before Start
			// is called.
			this.offline = offline;
			Current = this;
			Start();
		}

		protected override void mapBindings()
		{
			// Bound without ToSingleton, so each injection gets a fresh rest service.
			injectionBinder.Bind<ITTRestService>().To<TTRestService>();
			// The token is a fixed value: the device id, read once at binding time.
			injectionBinder.Bind<IAuthenticationToken>().ToValue(new TTAuthenticationToken { membershipToken = DeviceInfo.GetUniqueID() });
			injectionBinder.Bind<ITTPlayerProfile>().To<TTPlayerProfile>().ToSingleton();
			injectionBinder.Bind<PushNotificationModel>().ToSingleton();
			// With no view (the constructor's default), the runner goes on a new GameObject
			// instead.
			injectionBinder.Bind<IRoutineRunner>().ToValue((contextView != null ? contextView.gameObject : new GameObject("RoutineRunner")).AddComponent<RoutineRunner>());
			injectionBinder.Bind<IPushNotificationService>().To<AmazonPushNotificationService>().ToSingleton();
			// Both analytics bindings share one interface and differ only by AnalyticsProvider
			// name; FentazaSDK.Analytics looks one up by FentazaAnalyticsSettings.ActiveAnalytics.
			injectionBinder.Bind<IAnalyticsService>().To<AmazonMobileAnalyticsService>().ToSingleton().ToName(AnalyticsProvider.Amazon);
			injectionBinder.Bind<IAnalyticsService>().To<UnityAnalyticsService>().ToSingleton().ToName(AnalyticsProvider.Unity);
			injectionBinder.Bind<IAppTrackingAttributionService>().To<AppsFlyerService>().ToSingleton();

			// Binding a signal here also makes it injectable, which is how Launch gets its
			// instances from injectionBinder.
			commandBinder.Bind<InitAnalyticsSignal>().To<InitAnalyticsCommand>();
			commandBinder.Bind<InitAppTrackingAttributionSignal>().To<InitAppTrackingAttributionCommand>();
			commandBinder.Bind<GetUTCTimeSignal>().To<GetUTCTimeCommand>();
			commandBinder.Bind<DownloadSaveSignal>().To<DownloadSaveCommand>();
			commandBinder.Bind<DeleteSaveSignal>().To<DeleteSaveCommand>();
			// Each command starts when the one before has released; a failed one stops the rest.
			commandBinder.Bind<RegisterPushNotificationSignal>().To<InitAmazonCognitoCommand>().To<RegisterAmazonCognitoIdToFentazaCommand>()
				.To<RegisterDeviceToAmazonPushCommand>().To<SubscribeAmazonPushToFentazaCommand>().InSequence();
			// Unregistering is a single command, unlike the four-step registration sequence.
			commandBinder.Bind<UnregisterPushNotificationSignal>().To<UnregisterDeviceFromAmazonPushCommand>();
			// Both branches bind the same four signals, so code dispatching them is the same
			// online and offline.
			if (offline)
			{
				commandBinder.Bind<GetListPlayerAddressSignal>().To<GetListPlayerAddressCommandMock>();
				commandBinder.Bind<PostCreatePlayerAddressSignal>().To<PostCreatePlayerAddressCommandMock>();
				commandBinder.Bind<PutUpdatePlayerAddressSignal>().To<PutUpdatePlayerAddressCommandMock>();
				commandBinder.Bind<DestroyPlayerAddressSignal>().To<DestroyPlayerAddressCommandMock>();
			}
			else
			{
				commandBinder.Bind<GetListPlayerAddressSignal>().To<GetListPlayerAddressCommand>();
				commandBinder.Bind<PostCreatePlayerAddressSignal>().To<PostCreatePlayerAddressCommand>();
				commandBinder.Bind<PutUpdatePlayerAddressSignal>().To<PutUpdatePlayerAddressCommand>();
				commandBinder.Bind<DestroyPlayerAddressSignal>().To<DestroyPlayerAddressCommand>();
			}
		}

		// The context starts the analytics services, attribution and the push service, and registers the device for push.
		public override void Launch()
		{
			injectionBinder.GetInstance<InitAnalyticsSignal>().Dispatch();
			// The push service is initialised before the registration sequence is dispatched on
			// the next line.
			injectionBinder.GetInstance<IPushNotificationService>().Init();
			injectionBinder.GetInstance<RegisterPushNotificationSignal>().Dispatch();
			injectionBinder.GetInstance<InitAppTrackingAttributionSignal>().Dispatch();
		}
	}
}
