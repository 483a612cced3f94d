/*
 * Signals with no arguments that start push registration and unregistration.
 */
using strange.extensions.signal.impl;

namespace Fentaza.Framework
{
	public class RegisterPushNotificationSignal : Signal {}
	public class UnregisterPushNotificationSignal : Signal {}
}
