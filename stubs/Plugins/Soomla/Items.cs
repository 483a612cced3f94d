// Stand-in for Soomla store: virtual items, purchase types, market items (see README.md). No network: answers locally; balances kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Soomla.Store
{
	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string lookupBy, string lookupVal) : base("Virtual item was not found when searching with " + lookupBy + "=" + lookupVal) { }
	}

	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId) : base("You tried to buy with itemId: " + itemId + " but you don't have enough funds to buy it.") { }
	}

	public abstract class VirtualItem
	{
		public string Name, Description, ItemId;
		protected VirtualItem(string name, string description, string itemId) { Name = name; Description = description; ItemId = itemId; }

		public virtual int GetBalance() { return PlayerPrefs.GetInt("soomla.balance." + ItemId, 0); }
		public virtual int Give(int amount) { return ResetBalance(GetBalance() + amount); }
		// notify false changes the balance without the balance-changed event.
		public int Give(int amount, bool notify) { quiet = !notify; try { return Give(amount); } finally { quiet = false; } }
		bool quiet;
		public virtual int Take(int amount) { return ResetBalance(Math.Max(0, GetBalance() - amount)); }
		public int ResetBalance(int balance)
		{
			int old = GetBalance();
			PlayerPrefs.SetInt("soomla.balance." + ItemId, balance);
			PlayerPrefs.Save();
			if (!quiet) Changed(balance, balance - old);
			return balance;
		}
		protected virtual void Changed(int balance, int diff) { }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
		protected override void Changed(int balance, int diff) { StoreEvents.OnCurrencyBalanceChanged(this, balance, diff); }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;
		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId)
		{
			PurchaseType = purchaseType;
			purchaseType.AssociatedItem = this;
		}
		public void Buy(string payload) { PurchaseType.Buy(payload); }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType) { CurrencyAmount = currencyAmount; CurrencyItemId = currencyItemId; }
		public override int GetBalance() { return 0; }
		public override int Give(int amount) { return StoreInfo.GetItemByItemId(CurrencyItemId).Give(amount * CurrencyAmount); }
		public override int Take(int amount) { return StoreInfo.GetItemByItemId(CurrencyItemId).Take(amount * CurrencyAmount); }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
		protected override void Changed(int balance, int diff) { StoreEvents.OnGoodBalanceChanged(this, balance, diff); }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
		public override int Give(int amount) { return GetBalance() > 0 ? 1 : base.Give(1); }
	}

	public class MarketItem
	{
		public string ProductId, MarketPriceAndCurrency, MarketCurrencyCode = "USD";
		public double Price;
		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
			// The real market item takes its price text and currency code from the store's price
			// details; here they are always a dollar sign with two decimals and USD.
			MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}

	public abstract class PurchaseType
	{
		public PurchasableVirtualItem AssociatedItem;
		public abstract void Buy(string payload);
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;
		public PurchaseWithMarket(string productId, double price) : this(new MarketItem(productId, price)) { }
		public PurchaseWithMarket(MarketItem marketItem) { MarketItem = marketItem; }

		public override void Buy(string payload)
		{
			StoreEvents.OnMarketPurchaseStarted(AssociatedItem);
			bool paid = SoomlaStore.TestMarketPaysNext;
			SoomlaStore.TestMarketPaysNext = false;
			StoreAnswers.Later(() => Answer(paid, payload), 1f);
		}

		void Answer(bool paid, string payload)
		{
			if (!paid) { StoreEvents.OnMarketPurchaseCancelled(AssociatedItem); return; }
			StoreEvents.OnMarketPurchase(AssociatedItem, payload, new Dictionary<string, string> { { "orderId", "{\"orders\":{\"orderId\":\"TEST." + Guid.NewGuid().ToString("N") + "\"}}" }, { "signature", "" } });
			AssociatedItem.Give(1);
			StoreEvents.OnItemPurchased(AssociatedItem, payload);
		}
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;
		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }

		public override void Buy(string payload)
		{
			VirtualItem price = StoreInfo.GetItemByItemId(TargetItemId);
			if (price.GetBalance() < Amount) throw new InsufficientFundsException(TargetItemId);
			price.Take(Amount);
			AssociatedItem.Give(1);
			StoreEvents.OnItemPurchased(AssociatedItem, payload);
		}
	}
}
