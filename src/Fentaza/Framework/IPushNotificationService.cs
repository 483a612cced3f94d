// An interface of the publisher's SDK: the push service; the callback gets null on failure.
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
