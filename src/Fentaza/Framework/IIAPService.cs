// An interface of the publisher's SDK: the in-app purchase service FentazaSDK starts (SoomlaService).
namespace Fentaza.Framework
{
	public interface IIAPService
	{
		event FentazaSDKDelegate.IAPinitCompleteHandler onInitComplete;
		event FentazaSDKDelegate.IAPPurchaseCompleteHandler onPurchaseComplete;

		void Init();
		void Purchase(string itemId);
	}
}
