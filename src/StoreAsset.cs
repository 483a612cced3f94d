// The game's Soomla catalogue that SoomlaService installs, built after Store.Init: coin and
// gem, the gem packs and bundles (bought on the market) and the goods of the virtual_good table (characters, skins,
// chests, tokens, tickets...; lifetime ones are owned once, the others counted).
using System.Collections.Generic;
using Soomla.Store;

public class StoreAsset : IStoreAssets
{
	public VirtualCurrency[] GetCurrencies()
	{
		return new VirtualCurrency[] {
			new VirtualCurrency("Coin", string.Empty, Store.COIN),
			new VirtualCurrency("Gem", string.Empty, Store.GEM)
		};
	}

	public VirtualCurrencyPack[] GetCurrencyPacks()
	{
		var packs = new List<VirtualCurrencyPack>();
		foreach (CurrencyPack pack in Store.GetCurrencyPacks())
			packs.Add(new VirtualCurrencyPack(pack.name, pack.description, pack.storeId, pack.value, Store.GEM, new PurchaseWithMarket(pack.pid, pack.price)));
		return packs.ToArray();
	}

	public VirtualGood[] GetGoods()
	{
		var goods = new List<VirtualGood>();
		foreach (BundlePack bundle in Store.GetBundles())
			goods.Add(new SingleUseVG(bundle.name, bundle.description, bundle.storeId, new PurchaseWithMarket(bundle.pid, bundle.price)));
		foreach (var row in SQLite.ExecuteQuery("SELECT * FROM virtual_good", true))
		{
			string id = (string)row["store_id"], name = (string)row["name"];
			PurchaseType price = new PurchaseWithVirtualItem(Store.GEM, (int)row["price"]);
			goods.Add((int)row["lifetime"] != 0 ? (VirtualGood)new LifetimeVG(name, string.Empty, id, price) : new SingleUseVG(name, string.Empty, id, price));
		}
		return goods.ToArray();
	}
}
