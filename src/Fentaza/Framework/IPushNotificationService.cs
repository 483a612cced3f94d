// Own interface of the publisher's SDK (issue 9), from its callers: the push service; the callback gets null on failure.
namespace Fentaza.Framework
{
	public delegate void DelegateRegisterPushNotificationComplete(PushNotificationModel model);

	public interface IPushNotificationService
	{
		void Init();
		void Register(DelegateRegisterPushNotificationComplete callback);
		void Unregister();
	}
}
