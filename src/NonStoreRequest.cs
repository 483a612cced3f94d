/*
 * Spends in-game coins or gems for one purchase and reports the outcome through the optional
 * callbacks and the isDone/result flags. Buy picks the coin or gem path by currency id. When the
 * balance is short, a dialog either offers to cover a coin shortfall with gems or opens the gem
 * shop. Those paths end in BuyGem, which sets the flags on success, or in CancelBuy.
 */
using System;
using UnityEngine;

public class NonStoreRequest
{
	public NonStoreRequest(string currencyId, int price, Action onSuccess = null, Action onFailure = null)
	{
		this.currencyId = currencyId;
		this.price = price;
		this.onSuccess = onSuccess;
		this.onFailure = onFailure;

		this.isDone = false;
		this.result = false;
	}

	public string currencyId { get; private set; }
	public int price { get; private set; }
	public Action onSuccess { get; private set; }
	public Action onFailure { get; private set; }
	public bool isDone { get; private set; }
	public bool result { get; private set; }

	public void Buy()
	{
		// Any other currency id does nothing here, so isDone stays false.
		if (currencyId.Equals("currency_coin")) BuyCoin(price);
		else if (currencyId.Equals("currency_gem")) BuyGem(price);
	}

	private void BuyCoin(int price)
	{
		if (isDone) return;

		if (Store.coin >= price)
		{
			// onSuccess runs before the balance is reduced and before isDone is set.
			if (onSuccess != null) onSuccess.Invoke();

			Store.AddCoin(-price);
			result = true;
			isDone = true;
		}
		else
		{
			// For example, price 1000 with 600 coins gives remains 600 and missing 400, and
			// reqGems is ConvertToGem(400). BuyCoinGem reads these fields later.
			remains = Store.coin;
			missing = price - remains;
			reqGems = Store.ConvertToGem(missing);

			UIController.Instance.ShowGemConfirmation(
				Localization.Get("general.label.NotEnoughCoin"),
				Localization.Get("general.label.BuyWithGem"), 
				missing.ToString("#,0"), 
				reqGems.ToString("#,0"),
				BuyCoinGem,
				CancelBuy);
		}
	}

	private void BuyGem(int price)
	{
		if (isDone) return;

		if (Store.gem >= price)
		{
			if (onSuccess != null) onSuccess.Invoke();

			Store.AddGem(-price);
			result = true;
			isDone = true;
		}
		else
		{
			UIController.Instance.ShowConfirmation(
				Localization.Get("general.label.NotEnoughGem"),
				Localization.Get("general.label.BuyMoreGem"),
				OpenGemShop,
				CancelBuy);
		}
	}

	private void BuyCoinGem()
	{
		// If the gems cover reqGems, the coins counted in remains are spent too. Otherwise BuyGem
		// shows the gem-shop prompt and the coins are left alone.
		BuyGem(reqGems);
		if (isDone && result)
		{
			Store.AddCoin(-remains);
			Coroutiner.WaitAndDo(0.5f, () =>
			{
				Analytics.RecordGemSpend("spend_type_convert", reqGems, Store.gem);
			});
		}
	}

	private void ContinueGemPurchase()
	{
		if (currencyId.Equals("currency_coin")) BuyCoinGem();
		else if (currencyId.Equals("currency_gem")) BuyGem(price);
	}

	private void OpenGemShop()
	{
		GameObject go = UIController.Instance.OpenShop(false, false, false, "gem_source_not_enough");
		ShopDialog shop = go.GetComponent<ShopDialog>();
		// The retry runs when onOpenGem reports false or when the shop object is destroyed. The
		// isDone check turns a retry after completion into a no-op.
		shop.onOpenGem += (status) => { if (!status) ContinueGemPurchase(); };

		ObjectNotifier notifier = go.AddComponent<ObjectNotifier>();
		notifier.onDestroyDelegate = ContinueGemPurchase;
	}

	private int remains;
	private int missing;
	private int reqGems;
	private void CancelBuy()
	{
		// A cancelled request still counts as finished, with result false.
		result = false;
		isDone = true;

		if (onFailure != null) onFailure.Invoke();
	}
}
