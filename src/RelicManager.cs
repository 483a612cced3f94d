/*
 * Static service for relic chests and the player's relic inventory. Chest, table and relic data
 * load lazily from SQLite on first access. Special tables come from the backend service and
 * replace the normal ones while a valid SpecialRelicTable promotion exists. Buying a chest charges
 * gems, grants the chest item and opens it; opening rolls a relic from a table and a star from the
 * chest weights, then adds a slot through PlayerDataManager. Fusing spends coins, turns material
 * slots into xp for a base slot, and removes the materials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Randomize = UnityEngine.Random;

public static class RelicManager {
	private static List<ChestData> _chests;
	private static List<ChestTable> _chestTables;
	private static List<ChestTable> _specialTables;
	private static Dictionary<int, RelicData> relics;
	/// <summary>
	/// True only when the special tables hold at least one chest and a valid SpecialRelicTable
	/// promotion exists.
	/// </summary>
	public static bool useSpecialTable {
		get {
			if (specialTables == null || specialTables.Count == 0) {
				return false;
			}
			var backend = ApplicationController.Instance.GetBackendService();
			foreach (var promo in backend.GetPromotions()) {
				if (promo.type == Promotion.PromoType.SpecialRelicTable) {
					if (promo.isValid) {
						return true;
					}
				}
			}
			return false;
		}
	}
	public static List<ChestData> chests {
		get {
			if (_chests == null) {
				_chests = new List<ChestData>();
				var result = SQLite.ExecuteQuery("SELECT * FROM chest", true);
				foreach (var chest in result) {
					_chests.Add(new ChestData(chest));
				}
			}
			return _chests;
		}
	}
	public static List<ChestTable> chestTables {
		get {
			if (_chestTables == null) {
				_chestTables = new List<ChestTable>();
				var result = SQLite.ExecuteQuery("SELECT chest_id FROM chest_table GROUP BY chest_id", true);
				foreach (var chest in result) {
					var table = SQLite.ExecuteQuery("SELECT * FROM chest_table WHERE chest_id = ?", true, (int)chest["chest_id"]);
					_chestTables.Add(new ChestTable(table));
				}
			}
			return _chestTables;
		}
	}
	public static List<ChestTable> specialTables {
		get {
			if (_specialTables == null) {
				var backend = ApplicationController.Instance.GetBackendService();
				_specialTables = new List<ChestTable>();
				var result = SQLite.ExecuteQuery("SELECT chest_id FROM chest_table GROUP BY chest_id", true);
				foreach (var chest in result) {
					// Special tables come from the backend; a chest it has no table for keeps its
					// own, so positions match chestTables.
					var table = backend.GetChestTable((int)chest["chest_id"]);
					if (table != null) {
						_specialTables.Add(new ChestTable(table));
					} else {
						_specialTables.Add(chestTables[_specialTables.Count]);
					}
				}
			}
			return _specialTables;
		}
	}
	private static PlayerDataManager pdm {
		get {
			return PlayerDataManager.Instance;
		}
	}
	public static bool isInventoryFull {
		get {
			// The inventory counts as full at 20 slots. From then on Add refuses new slots unless
			// forced, and both buy methods refuse before charging.
			return pdm.GetRelicSlotCount() >= 20;
		}
	}

	#region Query
	public static ChestData GetChestByStoreId(string storeId)
	{
		foreach (var item in chests) {
			if (item.storeId.Equals(storeId)) {
				return item;
			}
		}
		return null;
	}

	#region Relic
	public static Dictionary<int, RelicData> GetAllRelics()
	{
		if (relics == null) {
			var result = SQLite.ExecuteQuery("SELECT * FROM relic", true);
			relics = new Dictionary<int, RelicData>();
			foreach (var row in result) {
				var relic = new RelicData(row);
				// Dictionary.Add throws if two relic rows share an id.
				relics.Add(relic.id, relic);
			}			
		}
		return relics;
	}
	public static RelicData GetRelic(int id)
	{
		if (relics == null) {
			GetAllRelics();
		}
		// Throws KeyNotFoundException for an id that has no relic row.
		return relics[id];
	}
	public static RelicData GetRelicByStoreId(string storeId)
	{
		if (relics == null) {
			GetAllRelics();
		}
		foreach (var relic in relics.Values) {
			if (relic.storeId.Equals(storeId)) {
				return relic;
			}
		}
		return null;
	}
	public static RelicData GetRelic(this RelicInventorySlot slot)
	{
		return slot == null ? null : GetRelic(slot.relicId);
	}

	
	#endregion
	#region Player Inventory
	public static RelicInventorySlot GetEquipped(int charId)
	{
		int invId = pdm.GetEquippedRelic(charId);
		return pdm.GetRelicSlot(invId);
	}
	public static RelicInventorySlot GetEquipped(this PlayerCharacter pc)
	{
		return GetEquipped(pc.id);
	}

	public static PlayerCharacter GetEquipper(int inventoryId)
	{
		// The equipper value from PlayerDataManager goes to CharacterManager.GetCharacter, which
		// matches it against store_id and returns null when nothing matches.
		return CharacterManager.GetCharacter(pdm.GetEquipper(inventoryId));
	}
	public static PlayerCharacter GetEquipper(this RelicInventorySlot slot)
	{
		return GetEquipper(slot.inventoryId);
	}

	public static bool IsEquipped(int inventoryId)
	{
		return pdm.IsEquipped(inventoryId);
	}
	public static bool IsEquipped(this RelicInventorySlot slot)
	{
		return IsEquipped(slot.inventoryId);
	}
	#endregion
	#endregion

	#region Relic
	#region Table
	public static RelicData GetRandomRelic(int chestId)
	{
		// Reading useSpecialTable builds specialTables the first time. chestId is used as a list
		// position, so it must match the order in which the tables were built from the GROUP BY
		// query.
		var table = useSpecialTable ? specialTables : chestTables;
		int relicId = table[chestId].GetRandom();
		return GetRelic(relicId);
	}
	#endregion
	#region Chest
	public static RelicInventorySlot Open(this ChestData chest, bool showResult = false, bool isRigged = false)
	{
		RelicData result = isRigged ? GetRelic(5) :  GetRandomRelic(chest.id);
		RelicInventorySlot addedInventory = null;
		// A rigged open always adds relic 5 at one star and skips both rolls.
		if (isRigged) {
			addedInventory = result.Add(1);
		} else {
			// The roll lies in [0, 100) and is compared with running sums of the five chest
			// weights; the first sum above the roll gives the star. Example: weights 60, 25, 10, 4
			// and 1 with a roll of 87.2 pass the sums 60 and 85 and stop at 95, so the relic is
			// added at three stars.
			float rand = (Randomize.Range(0, 1000f) % 100);
			float cumulative = 0;
			for (int i = 1; i <= chest.weights.Length; i++) {
				cumulative += chest.weights[i-1];
				if (rand < cumulative) {
					addedInventory = result.Add(i);
					break;
				}
			}
		}
		// Consumes one unit of the chest's store item; the buy methods grant that unit with
		// Store.Give just before calling Open.
		Store.Take(chest.storeId, 1);
		if (showResult) {
			UIController.Instance.Show(chest.openChestEffect, new object[]{result, addedInventory.star} );
		}
		string type = "chest_type_normal";
		// Analytics reports only chest id 1 as the pandora type; every other id is reported as
		// normal.
		switch (chest.id) {
			default:
				break;
			case 1:
				type = "chest_type_pandora";
				break;
		}
		Analytics.RecordChestOpen(result, addedInventory.star, type);
		return addedInventory;
	}
	#endregion
	#region Inventory
	public static RelicInventorySlot Add(this RelicData relic, int star, bool forceAdd = false)
	{
		// forceAdd bypasses the 20-slot limit. Without it, a full inventory makes this return null
		// and add nothing. A new slot starts with zero xp.
		if (!isInventoryFull || forceAdd) {
			int id = pdm.GetRelicSlotId();
			var item = new RelicInventorySlot {
				inventoryId = id,
				relicId = relic.id,
				star = star
			};
			pdm.AddRelic(item);
			return item;
		}
		return null;
	}
	public static int GetTotalXp(this RelicInventorySlot slot, RelicInventorySlot baseSlot)
	{
		// A material is worth 5^(star-1) xp, doubled when it is the same relic as the base, plus
		// half its own xp rounded down. Example: a two-star copy of the base holding 7 xp gives 5
		// * 2 + 3 = 13.
		int totalXp = (int)Mathf.Pow(5, slot.star - 1) * (slot.relicId != baseSlot.relicId ? 1 : 2);
		return (totalXp) + Mathf.FloorToInt(slot.xp * 0.5f);
	}
	public static int GetTotalXp(this IEnumerable<RelicInventorySlot> slots, RelicInventorySlot baseSlot)
	{
		int totalXp = 0;
		foreach (var slot in slots) {
			totalXp += slot.GetTotalXp(baseSlot);
		}
		return totalXp;
	}
	public static int GetReqXp(this RelicInventorySlot slot)
	{
		// The xp needed to leave the current star: 5 at one star, 25 at two, 125 at three.
		return (int)Mathf.Pow(5, slot.star);
	}
	public static int GetFusePrice(this RelicInventorySlot slot)
	{
		// The coin cost per material doubles with each star: 2000 at one star, 4000 at two, 8000
		// at three.
		return (int)Mathf.Pow(2, slot.star - 1) * 2000;
	}
	public static int GetFusePrice(this IEnumerable<RelicInventorySlot> slots)
	{
		int price = 0;
		foreach (var slot in slots) {
			price += slot.GetFusePrice();
		}
		return price;
	}
	static IEnumerator FuseCo(RelicInventorySlot slot, Action<RelicInventorySlot> action, params RelicInventorySlot[] materials)
	{
		// Waits one frame before any check.
		yield return null;
		// A base slot at five stars or more is left as it is, nothing is charged, and action is
		// never called.
		if (slot.star >= 5) {
			yield break;
		}
		int price = materials.GetFusePrice();
		// The lambda given to the request carries the fusion itself: it adds the materials' xp,
		// levels the slot up, and removes the materials.
		var request = new NonStoreRequest("currency_coin", price,
			() => { 
				Analytics.RecordFuse(slot.GetRelic(), slot.star);
				// Add xp
				int totalXp = materials.GetTotalXp(slot);
				int reqXp = slot.GetReqXp();
				slot.xp += totalXp;
				// Level Up
				while (slot.xp >= reqXp) {
					slot.star++;
					if (slot.star >= 5) {
						slot.xp = 0;
					} else {
						slot.xp -= reqXp;
					}
					reqXp = slot.GetReqXp();
				}
				// autoSave stays off while the slot is updated and the materials are removed. The
				// relic inventory is then saved with one call before autoSave is turned back on.
				pdm.autoSave = false;
				pdm.SetRelic(slot);
				foreach (var material in materials) {
					material.Remove();
				}
				pdm.SaveRelicInventory();
				pdm.autoSave = true;
			});
		request.Buy();
		// Polls once per frame until the request reports done; action runs only when the result is
		// true.
		while (!request.isDone) {
			yield return null;
		}
		if (request.result) {
			if (action != null) {
				action(slot);
			}
		}
	}
	public static void Fuse(this RelicInventorySlot slot, Action<RelicInventorySlot> action, params RelicInventorySlot[] materials)
	{
		Coroutiner.StartCoroutineDelegate(FuseCo(slot, action, materials));
	}
	public static void Remove(int inventoryId)
	{
		// An equipped slot is first taken off its character, so no character keeps the removed
		// inventory id as its equipped relic.
		if (IsEquipped(inventoryId)) {
			var equippedChar = GetEquipper(inventoryId);
			Unequip(inventoryId, equippedChar.id);
		}
		pdm.RemoveRelic(inventoryId);
	}
	public static void Remove(this RelicInventorySlot slot)
	{
		Remove(slot.inventoryId);
	}
	#endregion
	#region Equip
	public static void Equip(int inventoryId, int charId)
	{
		// A slot already equipped elsewhere is first taken off its current character, so one slot
		// is never held by two characters.
		if (IsEquipped(inventoryId)) {
			var equippedChar = GetEquipper(inventoryId);
			Unequip(inventoryId, equippedChar.id);
		}
		pdm.SetEquippedRelic(charId, inventoryId);
	}
	public static void Equip(this RelicInventorySlot slot, int charId)
	{
		Equip(slot.inventoryId, charId);
	}

	public static void Unequip(int inventoryId, int charId)
	{
		pdm.SetEquippedRelic(charId, -1);
	}
	public static void Unequip(this RelicInventorySlot slot)
	{
		var ch = slot.GetEquipper();
		// Does nothing when no character has this slot equipped, that is, when GetEquipper returns
		// null.
		if (ch != null) {
			Unequip(slot.inventoryId, ch.id);
		}
	}
	#endregion
	#endregion
	#region Purchase
	public static Promotion GetPromotion(int chestId)
	{
		var backend = ApplicationController.Instance.GetBackendService();
		foreach (var promo in backend.GetPromotions()) {
			// Returns the first valid ChestDiscount promotion whose targetId equals chestId, or
			// null.
			if (promo.type == Promotion.PromoType.ChestDiscount) {
				if (promo.isValid) {
					if (promo.targetId == chestId) {
						return promo;
					}
				}
			}
		}
		return null;
	}
	public static int GetPromoPrice(int chestId)
	{
		var promo = GetPromotion(chestId);
		var price = (int)chests[chestId].price;
		// chestId is a position in the chests list. With a promotion, the price is multiplied by
		// invValue and floored; for example, a price of 300 with invValue 0.8 gives 240.
		return promo != null ? Mathf.FloorToInt(price * promo.invValue) : price;
	}
	public static void BuyNormal(bool isRigged = false)
	{
		// This check runs before any gems are charged, so a full inventory shows a message and
		// nothing is bought.
		if (isInventoryFull) {
			UIController.Instance.ShowMessage(Localization.Get("dialog.title.RelicFull"), Localization.Get("dialog.message.RelicFull"));
			return;
		}
		// The chest this method sells is at position 0 of the chests list.
		int id = 0;
		int promoPrice = GetPromoPrice(id);
		var request = new NonStoreRequest("currency_gem", promoPrice,
			() => {
				var chest = chests[id];
				Store.Give(chest.storeId, 1, true);
				var relic = chest.Open(true, isRigged);
				var r = relic.GetRelic();
				// Rigged buys skip the gem-spend analytics event. Otherwise the event is recorded
				// half a second later with the current gem balance.
				if (!isRigged) {
					Coroutiner.WaitAndDo(0.5f, () => {
						Analytics.RecordGemSpend("spend_type_chest_normal", promoPrice, Store.gem);
					});
				}
			}, null);
		request.Buy();
	}
	public static void BuyPandora()
	{
		if (isInventoryFull) {
			UIController.Instance.ShowMessage(Localization.Get("dialog.title.RelicFull"), Localization.Get("dialog.message.RelicFull"));
			return;
		}
		// The chest this method sells is at position 1 of the chests list. Unlike BuyNormal, this
		// path is never rigged and always records the gem spend.
		int id = 1;
		int promoPrice = GetPromoPrice(id);
		var request = new NonStoreRequest("currency_gem", promoPrice,
			() => {
				var chest = chests[id];
				Store.Give(chest.storeId, 1, true);
				var relic = chest.Open(true);
				var r = relic.GetRelic();
				Coroutiner.WaitAndDo(0.5f, () => {
					Analytics.RecordGemSpend("spend_type_chest_pandora", promoPrice, Store.gem);
				});
			}, null);
		request.Buy();
	}
	#endregion
}
