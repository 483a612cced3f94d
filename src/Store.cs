// The game's wallet over Soomla's inventory (coins, gems and every virtual
// good, by store id), the gem packs and bundles of the database with their promotions, and market purchases through
// the SDK's purchase service with their analytics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Soomla.Store;
using Fentaza.Framework;

public static class Store
{
	public const string COIN = "currency_coin";
	public const string GEM = "currency_gem";
	const int COINS_PER_GEM = 100;

	static readonly List<CurrencyPack> currencyPacks = new List<CurrencyPack>();
	static readonly List<BundlePack> bundles = new List<BundlePack>();
	static bool initialized;
	static string buySource;

	public static int coin { get { return GetBalance(COIN); } }
	public static int gem { get { return GetBalance(GEM); } }

	// Loads the packs that StoreAsset registers with Soomla.
	public static void Init()
	{
		currencyPacks.Clear();
		bundles.Clear();
		foreach (var row in SQLite.ExecuteQuery("SELECT * FROM currency_pack ORDER BY id", true))
			currencyPacks.Add(new CurrencyPack(row));
		foreach (var row in SQLite.ExecuteQuery("SELECT * FROM bundle_pack ORDER BY id", true))
			bundles.Add(new BundlePack(row));
		FentazaSDK.InAppPurchase.onPurchaseComplete -= OnPurchaseComplete;
		FentazaSDK.InAppPurchase.onPurchaseComplete += OnPurchaseComplete;
		initialized = true;
	}

	public static void Destroy()
	{
		FentazaSDK.InAppPurchase.onPurchaseComplete -= OnPurchaseComplete;
		initialized = false;
	}

	public static int GetBalance(string storeId)
	{
		return StoreInventory.GetItemBalance(storeId);
	}

	// notify false gives without the balance-changed events (no unlock event, e.g. for a character's default skin).
	public static void Give(string storeId, int amount = 1, bool notify = true)
	{
		StoreInfo.GetItemByItemId(storeId).Give(amount, notify);
	}

	public static void Take(string storeId, int amount)
	{
		StoreInventory.TakeItem(storeId, amount);
	}

	public static void Replace(string storeId, int balance)
	{
		StoreInfo.GetItemByItemId(storeId).ResetBalance(balance);
	}

	// A negative amount spends.
	public static void AddCoin(int amount)
	{
		if (amount < 0) Take(COIN, -amount);
		else Give(COIN, amount);
	}

	public static void AddGem(int amount)
	{
		if (amount < 0) Take(GEM, -amount);
		else Give(GEM, amount);
	}

	// Gems that buy the coins, rounded up: 250 coins cost 3 gems.
	public static int ConvertToGem(int coins)
	{
		return Mathf.CeilToInt(coins / (float)COINS_PER_GEM);
	}

	public static IEnumerable<CurrencyPack> GetCurrencyPacks()
	{
		return currencyPacks;
	}

	// Answers once the store is initialised.
	public static void GetCurrencyPacksAsync(Action<CurrencyPack[]> callback)
	{
		Coroutiner.StartCoroutineDelegate(WaitForPacks(callback));
	}

	static IEnumerator WaitForPacks(Action<CurrencyPack[]> callback)
	{
		while (!initialized) yield return null;
		callback(currencyPacks.ToArray());
	}

	// A valid gem discount for the pack, or for every pack (target below 0).
	public static Promotion GetPromotion(CurrencyPack pack)
	{
		foreach (Promotion promo in ApplicationController.Instance.GetBackendService().GetPromotions())
			if (promo.type == Promotion.PromoType.GemDiscount && promo.isValid && (promo.targetId < 0 || promo.targetId == pack.id))
				return promo;
		return null;
	}

	// Gems the pack gives with its promotion: value 0.2 (invValue 0.8) turns 100 gems into 125.
	public static int GetPromoValue(CurrencyPack pack)
	{
		Promotion promo = GetPromotion(pack);
		return promo == null ? (int)pack.value : Mathf.RoundToInt(pack.value / promo.invValue);
	}

	public static IEnumerable<BundlePack> GetBundles()
	{
		return bundles;
	}

	public static BundlePack GetBundle(int id)
	{
		return bundles.Find(b => b.id == id);
	}

	// Bundles on sale: those with a valid bundle promotion, which sets when they expire.
	public static IEnumerable<BundlePack> GetActiveBundle()
	{
		var active = new List<BundlePack>();
		foreach (Promotion promo in ApplicationController.Instance.GetBackendService().GetPromotions())
		{
			BundlePack bundle = GetBundle(promo.targetId);
			if (promo.type == Promotion.PromoType.Bundles && promo.isValid && bundle != null)
			{
				bundle.expire = promo.validityEnd;
				active.Add(bundle);
			}
		}
		return active;
	}

	// Free gems for watching a rewarded video.
	public static void GetFreeGem()
	{
		Ads.ShowIncentivizedAds(RewardManager.WatchVideoReward, null, null);
	}

	public static void Buy(StoreItem item, string source)
	{
		Buy(item.pid, source);
	}

	// source tells the purchase analytics where the player bought from.
	public static void Buy(string productId, string source)
	{
		buySource = source;
		FentazaSDK.Instance.iapService.Purchase(StoreInfo.GetPurchasableItemWithProductId(productId).ItemId);
	}

	static void OnPurchaseComplete(string itemId)
	{
		MarketItem market = ((PurchaseWithMarket)((PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId)).PurchaseType).MarketItem;
		int count = (int)SecurePrefs.GetInt("iap_count", 0) + 1;
		SecurePrefs.SetInt("iap_count", count);
		int unlockedChar = CharacterManager.GetAllCharacters().Count(pc => pc.boughtStatus);
		if (count == 1)
			Analytics.RecordFirstPurchase((int)PlayerDataManager.Instance.totalRecord.playTime, StageManager.latestStage, market.ProductId, unlockedChar, buySource);
		Analytics.RecordPurchase(market.ProductId, (float)market.Price, StageManager.latestStage, count, unlockedChar);
	}
}
