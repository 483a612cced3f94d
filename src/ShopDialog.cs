/*
 * Runs the shop menu with tabs for gem packs, relic chests and timed bundles. Enter reads up to
 * four optional arguments, may freeze game time, picks the opening tab, refreshes all sections and
 * subscribes to purchase completion, so every finished purchase rebuilds them again. Gem and
 * bundle panels are spawned once per pack id, cached, and rewritten on later refreshes. gemMap and
 * bundleMap map each panel's buy button to its pack, which lets Buy and BuyBundle tell which one
 * was clicked. OnDestroy unsubscribes and restores the time scale that Enter saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static Fentaza.Framework.FentazaSDK;
using UnityEngine;

public class ShopDialog : BaseMenu
{
	public UIToggle gemTab;
	public UIToggle chestTab;
	public UIToggle bundTab;

	public UIButton chestTabBtn;
	public UIButton bundTabBtn;

	public UIGrid gemGrid;
	public GameObject gemTemplate;
	public GameObject loading;
	public TutorialModule module;

	public UILabel normalPrice;
	public GameObject normalDiscPanel;
	public UILabel normalDiscLabel;
	public UILabel pandoraPrice;
	public GameObject pandoraDiscPanel;
	public UILabel pandoraDiscLabel;
	public Color normalCol;
	public Color promoCol;

	public UIGrid bundleGrid;
	public GameObject bundleTemplate;

	private Dictionary<int, GameObject> gemPanelCache;
	private Dictionary<GameObject, CurrencyPack> gemMap;

	private Dictionary<int, GameObject> bundlePanelCache;
	private Dictionary<GameObject, BundlePack> bundleMap;

	private bool pauseBackground;
	private float originalTimeScale;

	private string shopSource;

	public event Action<bool> onOpenGem;
	public event Action<bool> onOpenChest;

	private void Awake()
	{
		gemPanelCache = new Dictionary<int, GameObject>();
		gemMap = new Dictionary<GameObject, CurrencyPack>();

		bundlePanelCache = new Dictionary<int, GameObject>();
		bundleMap = new Dictionary<GameObject, BundlePack>();
	}

	void OnDestroy()
	{
		InAppPurchase.onPurchaseComplete -= OnPurchaseComplete;

		// originalTimeScale is only saved when Enter pauses, so it is restored only in that case.
		if(pauseBackground)
        {
            Time.timeScale = originalTimeScale;
		}
	}

	private IEnumerator CreatePanel(CurrencyPack item, UIGrid grid, GameObject template)
	{
		GameObject panel;

		if(gemPanelCache.ContainsKey(item.id))
		{
			panel = gemPanelCache[item.id];
		}
		else
		{
			panel = template.Spawn(grid.transform.position);
			// Cached by pack id at once, so later or overlapping refreshes rewrite the same panel
			// instead of adding one.
			gemPanelCache.Add(item.id, panel);
			// A frame passes between spawning and parenting, and again after activation.
			yield return null;

			panel.transform.parent = grid.transform;
			panel.transform.localScale = new Vector3(1f,1f,1f);
			panel.name = "item" + item.id.ToString("00000");

			NGUITools.SetActive(panel, true);
			yield return null;
		}

		var name = panel.transform.Find("Name").GetComponent<UILabel>();
		name.text = item.name;

		var icon = panel.transform.Find("Icon").GetComponent<UI2DSprite>();
		icon.sprite2D = ResourceManager.Load<Sprite>(item.icon);
		icon.MakePixelPerfect();

		var desc = panel.transform.Find("Description").GetComponent<UILabel>();
		desc.text = item.description;

		var buyBtn = panel.transform.Find("BuyBtn").gameObject;
		var priceLabel = buyBtn.transform.Find("Price").GetComponent<UILabel>();
		priceLabel.text = item.price_string;

		var promotion = Store.GetPromotion(item);
		var discPanel = panel.transform.Find("DiscPanel");

		if(promotion == null)
		{
			NGUITools.SetActive(discPanel.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(discPanel.gameObject, true);
			var discLabel = discPanel.Find("Label").GetComponent<UILabel>();
			// Bonus percent comes from the promotion's inverse value, e.g. invValue 0.8 gives
			// 1/0.8 − 1 = 0.25, shown as "+25% more Gems".
			var value = Mathf.RoundToInt((1 / promotion.invValue - 1) * 100);
			discLabel.text = "+" + value.ToString() + "% more Gems";
		}

		// Indexer assignment instead of Add, so refreshing a cached panel updates its pack without
		// a duplicate-key error.
		gemMap[buyBtn] = item;
	}

	private IEnumerator UpdateProductCo(CurrencyPack[] currencyPacks)
	{
		// The loading indicator is shown only if the gem tab is currently active.
		NGUITools.SetActive(loading, gemTab.value);

		foreach(var pack in currencyPacks)
		{
			// Unity cannot start a coroutine on an inactive object, so when this dialog is
			// inactive Coroutiner runs it instead.
			if(gameObject.activeInHierarchy)
			{
				yield return StartCoroutine(CreatePanel(pack, gemGrid, gemTemplate));
			}
			else
			{
				yield return Coroutiner.StartCoroutineDelegate(CreatePanel(pack, gemGrid, gemTemplate));
			}

			// The grid is repositioned after each pack, so panels are laid out as they arrive.
			gemGrid.Reposition();
		}

		NGUITools.SetActive(loading, false);
	}

	private void UpdateProduct(CurrencyPack[] currencyPacks)
	{
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(UpdateProductCo(currencyPacks));
		}
		else
		{
			Coroutiner.StartCoroutineDelegate(UpdateProductCo(currencyPacks));
		}
	}

	private void UpdateChestPrice()
	{
		// Index 0 is the normal chest and 1 the pandora chest, matching the labels they fill.
		var normalPromo = RelicManager.GetPromotion(0);
		var pandoraPromo = RelicManager.GetPromotion(1);

		if(normalPromo == null)
		{
			// Price text is the same in both branches; only colour, gradient and discount badge
			// differ.
			normalPrice.text = RelicManager.GetPromoPrice(0).ToString();
			normalPrice.color = normalCol;
			normalPrice.applyGradient = true;
			NGUITools.SetActive(normalDiscPanel, false);
		}
		else
		{
			normalPrice.text = RelicManager.GetPromoPrice(0).ToString();
			normalPrice.color = promoCol;
			normalPrice.applyGradient = false;
			NGUITools.SetActive(normalDiscPanel, true);
			// The badge shows the promotion value as a percent, e.g. 0.2 gives "-20%".
			normalDiscLabel.text = "-" + (normalPromo.value * 100).ToString() + "%";
		}

		if(pandoraPromo == null)
		{
			pandoraPrice.text = RelicManager.GetPromoPrice(1).ToString();
			pandoraPrice.color = normalCol;
			pandoraPrice.applyGradient = true;
			NGUITools.SetActive(pandoraDiscPanel, false);
		}
		else
		{
			pandoraPrice.text = RelicManager.GetPromoPrice(1).ToString();
			pandoraPrice.color = promoCol;
			pandoraPrice.applyGradient = false;
			NGUITools.SetActive(pandoraDiscPanel, true);
			pandoraDiscLabel.text = "-" + (pandoraPromo.value * 100).ToString() + "%";
		}
	}

	private IEnumerator CreateBundlePanel(BundlePack bundle)
	{
		GameObject panel;

		if(bundlePanelCache.ContainsKey(bundle.id))
		{
			panel = bundlePanelCache[bundle.id];
		}
		else
		{
			panel = bundleTemplate.Spawn(bundleGrid.transform.position);
			panel.transform.parent = bundleGrid.transform;
			panel.transform.localScale = new Vector3(1f,1f,1f);
			panel.name = "item" + bundle.id.ToString("00000");

			// New bundle panels stay unactivated here; every panel, new or cached, is activated
			// below.
			bundlePanelCache.Add(bundle.id, panel);
			yield return null;
		}

		NGUITools.SetActive(panel, true);

		var icon = panel.transform.Find("Icon").GetComponent<UITexture>();
		ImageLoader.LoadAsync(bundle.icon, null, icon);

		var cdl = panel.transform.Find("Timer").GetComponent<CountDownLabel>();
		// Remaining time is the bundle's expiry minus the current server time in the same Unix
		// units.
		var now = ApplicationController.Instance.GetBackendService().ServerTime.ToUnix();
		cdl.duration = (float)(bundle.expire - now);

		var buyBtn = panel.transform.Find("BuyBtn").gameObject;
		var priceLabel = buyBtn.transform.Find("Price").GetComponent<UILabel>();
		priceLabel.text = bundle.price_string;

		// Indexer assignment rebinds a cached buy button to the latest bundle data.
		bundleMap[buyBtn] = bundle;
	}

	private IEnumerator UpdateBundle()
	{
		yield return null;

		// Every cached bundle panel is hidden first, so bundles that are no longer active
		// disappear. Only active ones are shown again by CreateBundlePanel.
		foreach(var panel in bundlePanelCache.Values)
		{
			NGUITools.SetActive(panel, false);
		}

		var activeBundles = Store.GetActiveBundle();
		foreach(var bundle in activeBundles)
		{
			yield return StartCoroutine(CreateBundlePanel(bundle));
			bundleGrid.Reposition();
		}
		bundleGrid.Reposition();
	}

	private void UpdateAll()
	{
		// Gem packs come back through the UpdateProduct callback, while chest prices are set at
		// once.
		Store.GetCurrencyPacksAsync(UpdateProduct);
		UpdateChestPrice();
		StartCoroutine(UpdateBundle());
	}

	void OnPurchaseComplete(string itemId)
	{
		UpdateAll();
	}

	public void OnOpenGem(bool status)
	{
		if(onOpenGem != null)
		{
			onOpenGem(status);
		}
	}

	public void OnOpenChest(bool status)
	{
		if(onOpenChest != null)
		{
			onOpenChest(status);
		}
	}

	public override void Enter(Action callback = null, params object[] o)
	{
		// Arguments are optional by position: o[0] pauses time, o[1] opens the chest tab, o[2]
		// opens the bundle tab, and o[3] is the source passed to every Store.Buy.
		if(o.Length > 0)
		{
			pauseBackground = (bool) o[0];
		}

        var firstChest = false;
        if (o.Length > 1)
        {
            firstChest = (bool)o[1];
        }

        var firstBundle = false;
        if (o.Length > 2)
        {
            firstBundle = (bool)o[2];
        }

		if(o.Length > 3)
		{
			shopSource = (string)o[3];
		}

		// The current time scale is saved before freezing so OnDestroy can put it back.
		if(pauseBackground)
        {
            originalTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }

		// The chest tab wins over the bundle tab. A requested tab whose button is disabled falls
		// through, and the gem tab is the default.
		if(firstChest && chestTabBtn.isEnabled)
        {
            chestTab.value = true;
        }
        else if(firstBundle && bundTabBtn.isEnabled)
        {
            bundTab.value = true;
        }
        else
        {
            gemTab.value = true;
        }

		UpdateAll();

		InAppPurchase.onPurchaseComplete += OnPurchaseComplete;
		Enter(callback);
	}

	public void ShowGemTab()
	{
		gemTab.value = true;
	}

	public void ShowChestTab()
	{
		chestTab.value = true;
	}

	public void ShowBundleTab()
	{
		bundTab.value = true;
	}

	public void GetFreeGem()
	{
		Store.GetFreeGem();
	}

	public void Buy(GameObject source)
	{
		// Throws if source is not a buy button registered by CreatePanel.
		Store.Buy(gemMap[source], shopSource);
	}

	public void BuyBundle(GameObject source)
	{
		Store.Buy(bundleMap[source], shopSource);
	}

	public void BuyNormal()
	{
		// While the tutorial module is unfinished, the player is first given gems equal to the
		// normal chest's price, and the same unfinished flag goes to BuyNormal.
		if(!module.IsDone)
		{
			Store.Give("currency_gem", (int)RelicManager.chests[0].price, true);
		}

		RelicManager.BuyNormal(!module.IsDone);
		module.StartModule(TutorialManager.Instance);
	}

	public void BuyPandora()
	{
		RelicManager.BuyPandora();
	}

	/// <summary>
	/// These send Google Play's reserved test product ids with no shop source.
	/// </summary>
	public void TestBuySuccess()
	{
		Store.Buy("android.test.purchased", null);
	}

	public void TestBuyFailed()
	{
		Store.Buy("android.test.canceled", null);
	}

	public void TestBuyRefund()
	{
		Store.Buy("android.test.refunded", null);
	}

	public void TestBuyUnavailable()
	{
		Store.Buy("android.test.item_unavailable", null);
	}
}
