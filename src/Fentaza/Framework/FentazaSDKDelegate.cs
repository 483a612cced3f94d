// A type of the publisher's SDK: the handlers of the purchase service's events.
namespace Fentaza.Framework
{
	public static class FentazaSDKDelegate
	{
		public delegate void IAPPurchaseCompleteHandler(string itemId);
		public delegate void IAPPurchaseFailedHandler(string itemId);
		public delegate void IAPinitCompleteHandler(bool success);
		public delegate void IAPRestoreCompleteHandler(bool success);
		public delegate void IAPFakePurchaseHandler(string itemId);
	}
}
