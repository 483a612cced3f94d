// Stand-in for Soomla store: SoomlaStore, StoreInfo, StoreInventory, StoreEvents, IStoreAssets (see README.md). No network: answers locally; a market purchase answers unpaid unless a test sets SoomlaStore.TestMarketPaysNext.
// As the native store does, it answers on a later frame, through its StoreEvents object: store ready and restore on the next,
// a market purchase once its purchase dialog has had a second.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
	}

	public static class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
		public static Action<string> OnUnexpectedErrorInStore = delegate { };
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate { };
	}

	public static class StoreInfo
	{
		static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();
		static readonly Dictionary<string, PurchasableVirtualItem> byProduct = new Dictionary<string, PurchasableVirtualItem>();

		internal static void SetStoreAssets(IStoreAssets assets)
		{
			items.Clear();
			byProduct.Clear();
			var all = new List<VirtualItem>(assets.GetCurrencies());
			all.AddRange(assets.GetCurrencyPacks());
			all.AddRange(assets.GetGoods());
			foreach (VirtualItem vi in all)
			{
				items[vi.ItemId] = vi;
				var pwm = (vi as PurchasableVirtualItem)?.PurchaseType as PurchaseWithMarket;
				if (pwm != null) byProduct[pwm.MarketItem.ProductId] = (PurchasableVirtualItem)vi;
			}
		}

		public static VirtualItem GetItemByItemId(string itemId)
		{
			VirtualItem vi;
			if (itemId == null || !items.TryGetValue(itemId, out vi)) throw new VirtualItemNotFoundException("itemId", itemId);
			return vi;
		}

		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
		{
			PurchasableVirtualItem pvi;
			if (productId == null || !byProduct.TryGetValue(productId, out pvi)) throw new VirtualItemNotFoundException("productId", productId);
			return pvi;
		}
	}

	public static class StoreInventory
	{
		public static int GetItemBalance(string itemId) { return StoreInfo.GetItemByItemId(itemId).GetBalance(); }
		public static void GiveItem(string itemId, int amount) { StoreInfo.GetItemByItemId(itemId).Give(amount); }
		public static void TakeItem(string itemId, int amount) { StoreInfo.GetItemByItemId(itemId).Take(amount); }

		public static void BuyItem(string itemId, string payload = "")
		{
			var pvi = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
			if (pvi == null) throw new VirtualItemNotFoundException("itemId", itemId);
			pvi.Buy(payload);
		}
	}

	public static class SoomlaStore
	{
		public static bool TestMarketPaysNext;

		public static bool Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.SetStoreAssets(storeAssets);
			StoreAnswers.Later(() => StoreEvents.OnSoomlaStoreInitialized());
			return true;
		}

		public static void RestoreTransactions() { StoreAnswers.Later(() => StoreEvents.OnRestoreTransactionsFinished(true)); }
	}

	// The object the native store's answers reach the game through: each is handed on in a later frame, once the given
	// (unscaled) seconds have passed.
	class StoreAnswers : MonoBehaviour
	{
		static StoreAnswers instance;
		readonly List<(int frame, float at, Action answer)> answers = new List<(int, float, Action)>();

		internal static void Later(Action answer, float seconds = 0f)
		{
			if (!instance)
			{
				GameObject go = new GameObject("StoreEvents");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<StoreAnswers>();
			}
			instance.answers.Add((Time.frameCount, Time.unscaledTime + seconds, answer));
		}

		void Update()
		{
			foreach (var a in answers.FindAll(a => a.frame < Time.frameCount && a.at <= Time.unscaledTime))
			{
				answers.Remove(a);
				a.answer();
			}
		}
	}
}
