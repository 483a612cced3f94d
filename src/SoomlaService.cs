/*
 * Adapts the Soomla store to the IIAPService interface. Init subscribes to store events, starts
 * the local Store, then initializes Soomla, and Destroy removes the same subscriptions. Purchase
 * and Restore are gated by two flags: isIAPready, set when Soomla reports initialization, and
 * isIAPinProcess, set when a transaction starts and cleared by the purchase, cancel, error or
 * restore handlers. Currency changes feed missions, player statistics and the coin/gem events. A
 * positive change in a bundle good delivers that bundle's contents from the database.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fentaza.Framework;
using Soomla.Store;
using Soomla;
using System.Text.RegularExpressions;

public class SoomlaService : IIAPService {

	#region IIAPService implementation

	public event FentazaSDKDelegate.IAPPurchaseCompleteHandler onPurchaseComplete;
	public event FentazaSDKDelegate.IAPPurchaseFailedHandler onPurchaseFailed;
	public event FentazaSDKDelegate.IAPinitCompleteHandler onInitComplete;
	public event FentazaSDKDelegate.IAPRestoreCompleteHandler onRestoreComplete;
	public event FentazaSDKDelegate.IAPFakePurchaseHandler onFakePurchase;

	public event Action<int, int> onCoinChanged;
	public event Action<int, int> onGemChanged;
	public event Action<VirtualGood, int, int> onGoodBalanceChanged;
	public event Action<string> onCharacterUnlocked;
	public event Action<string> onSkinUnlocked;

	public bool isIAPready { get; private set; }
	public bool isIAPinProcess { get; private set; }

	public void Init()
	{
		Debug.Log("Init Soomla Store");
		//IAP EVENTS
		StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;
		// These handlers are attached before SoomlaStore.Initialize, so an initialized or balance
		// event raised during initialization still reaches them.
		StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnUnexpectedErrorInStore += OnUnexpectedErrorInStore;
		StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;

		StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;

		Store.Init();

		// Purchase and Restore refuse to run until OnSoomlaStoreInitialized sets this back to
		// true.
		isIAPready = false;
		SoomlaStore.Initialize(new StoreAsset());
	}

	public void Destroy()
	{
		StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
		StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnUnexpectedErrorInStore -= OnUnexpectedErrorInStore;
		StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
		StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged -= OnGoodBalanceChanged;

		Store.Destroy();
	}

	public void Purchase(string itemID)
	{
		if (!isIAPready)
		{
			Debug.LogWarning("[SOOMLA STORE] : Soomla Store is not ready");
			return;
		}

		// Only one transaction runs at a time. A second call is logged and dropped, not queued.
		if (isIAPinProcess)
		{
			Debug.LogWarning("[SOOMLA STORE] : Soomla Store in Process, Cannot do Transaction");
			return;
		}

		Debug.Log("Processing Transaction");
		isIAPinProcess = true;
		// The flag stays set until a market callback clears it. The started callback does not
		// clear it.
		StoreInventory.BuyItem(itemID);
	}

	public void Restore()
	{
		// Restore Transaction
		if (!isIAPready)
		{
			Debug.LogWarning("[SOOMLA STORE] : Soomla Store is not ready");
			return;
		}

		if (isIAPinProcess)
		{
			Debug.LogWarning("[SOOMLA STORE] : Soomla Store in Process, Cannot do Transaction");
			return;
		}

		Debug.Log("Restoring Transaction");
		isIAPinProcess = true;
		SoomlaStore.RestoreTransactions();
	}

	public string GetLocalizedPrice(string itemID)
	{
		PurchasableVirtualItem item = StoreInfo.GetPurchasableItemWithProductId(itemID);
		// The cast throws InvalidCastException if the item is not bought with PurchaseWithMarket,
		// and a missing item makes item null.
		MarketItem market = ((PurchaseWithMarket)item.PurchaseType).MarketItem;
		return market.MarketPriceAndCurrency;
	}
	#endregion

	private void OnSoomlaStoreInitialized()
	{
		Debug.Log("Soomla Store Init Completed");
		isIAPready = true;
		if (onInitComplete != null)
			onInitComplete(isIAPready);
	}

	private void OnMarketPurchaseStarted(PurchasableVirtualItem pvi)
	{
		// The loading indicator shown here is hidden by the cancel, purchase and error handlers.
		UIController.Instance.ShowLoadingSimple();
	}

	private void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
	{
		isIAPinProcess = false;
		UIController.Instance.HideLoadingSimple();
		UIController.Instance.ShowMessage(Localization.Get("dialog.title.PurchaseFailed"), Localization.Get("dialog.message.PurchaseCancelled"));
	}

	private void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, System.Collections.Generic.Dictionary<string, string> extra)
	{
		isIAPinProcess = false;
		UIController.Instance.HideLoadingSimple();
		UIController.Instance.ShowMessage(
			Localization.Get("dialog.title.PurchaseSuccessful"), 
			Localization.Get("dialog.message.ItemPurchased").Replace("<value>", pvi.Name));

		string orderId = null;
		string signature = null;
		extra.TryGetValue("orderId", out orderId);
		extra.TryGetValue("signature", out signature);

		// An empty orderId only triggers onFakePurchase. Analytics, bonus gems and completion
		// still run afterwards.
		if (string.IsNullOrEmpty(orderId) && onFakePurchase != null) onFakePurchase(pvi.ItemId);

		MarketItem market = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
		// The anchored pattern accepts one digit with an optional separator and up to three
		// digits. "4.99" matches, but "12.99" or "$4.99" yield an empty Value, and then
		// market.Price is used instead.
		string price = Regex.Match(market.MarketPriceAndCurrency, @"^[0-9]([.,][0-9]{1,3})?$").Value;
		Analytics.RecordTransaction(market.ProductId,
			!string.IsNullOrEmpty(price) ? Convert.ToDecimal(price) : (decimal)market.Price,
			market.MarketCurrencyCode,
			orderId,
			signature);

		foreach (CurrencyPack cur in Store.GetCurrencyPacks())
		{
			if (cur.storeId.Equals(pvi.ItemId))
			{
				// The bonus is the promo value minus the pack's base value. A promo of 120 on a
				// 100-gem pack gives 20 extra gems, and zero or a negative result gives nothing.
				SecureInt extraG = (SecureInt)Store.GetPromoValue(cur) - cur.value;
				if ((int)extraG > 0)
					StoreInventory.GiveItem("currency_gem", (int)extraG);
				break;
			}
		}

		// The achievement is reported on every successful market purchase, before listeners are
		// told.
		GameService.Instance.ReportAchievement("youre_special", 1f, 1f);
		if (onPurchaseComplete != null) onPurchaseComplete(pvi.ItemId);
	}

	private void OnUnexpectedErrorInStore(string message)
	{
		isIAPinProcess = false;
		UIController.Instance.HideLoadingSimple();
		UIController.Instance.ShowMessage(Localization.Get("dialog.title.PurchaseFailed"), Localization.Get("dialog.message.UnexpectedError"));
	}

	private void OnRestoreTransactionsFinished(bool isSuccess)
	{
		isIAPinProcess = false;
		if (onRestoreComplete != null) onRestoreComplete(isSuccess);
	}

	private void OnCurrencyBalanceChanged(VirtualCurrency vc, int balance, int diff)
	{
        // Every currency other than coin is forwarded as a gem change.
        if (vc.ItemId.Equals("currency_coin"))
        {
            MissionManager.Instance.Publish("Coin", balance);
            // A negative diff counts as spending, so -300 records 300 coins spent. A zero or
            // positive diff is recorded as collected.
            if (diff < 0)
            {
                PlayerDataManager.Instance.AddCoinSpent(Mathf.Abs(diff));
                MissionManager.Instance.Publish("CoinSpent", Mathf.Abs(diff));
            }
            else PlayerDataManager.Instance.AddCoinCollected(diff);

			if (onCoinChanged != null) onCoinChanged(balance, diff);
        }
        else
        {
			if (onGemChanged != null) onGemChanged(balance, diff);
        }
	}

	private void OnBundleBought(VirtualGood vg, int balance, int diff)
	{
		foreach (BundlePack bp in Store.GetBundles())
		{
			if (bp.storeId.Equals(vg.ItemId))
			{
                // Bundle contents are looked up by the bundle's value, not its id, and each row's
                // store_id decides the path. Ids containing "relic_" go to RelicManager, others
                // are granted as store items, and "chest_" ids also trigger a stash check.
                List<Dictionary<string, object>> contents = SQLite.ExecuteQuery("SELECT * FROM bundle_content WHERE bundle_id = ?", true, (int)bp.value);
                foreach (Dictionary<string, object> content in contents)
                {
                	string storeId = (string)content["store_id"];
                    int amount = (int)content["amount"];
					if (storeId.Contains("relic_"))
						RelicManager.Add(RelicManager.GetRelicByStoreId(storeId), amount, true);
					else StoreInventory.GiveItem(storeId, amount);

					if (storeId.Contains("chest_")) UIController.Instance.CheckAvailableStash();
				}
                break;
            }
        }
	}

	private void OnGoodBalanceChanged(VirtualGood vg, int balance, int diff)
	{
		// Listeners hear every balance change, including decreases. The unlock events and bundle
		// delivery follow only when diff is positive.
		if (onGoodBalanceChanged != null) onGoodBalanceChanged(vg, balance, diff);

        if (diff > 0)
        {
	        if (vg.ItemId.Contains("character_"))
	        {
	        	if (onCharacterUnlocked != null) onCharacterUnlocked(vg.ItemId);
	        }
	        else if (vg.ItemId.Contains("characterSkin_"))
	        {
	        	if (onSkinUnlocked != null) onSkinUnlocked(vg.ItemId);
	        }
            else if (vg.ItemId.Contains("bundPack_"))
            {
                OnBundleBought(vg, balance, diff);
            }
        }
	}
}
