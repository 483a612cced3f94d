/*
 * Exercises the relic systems from the main menu through the live managers: buying and opening
 * chests in the shop, Pandora's star range and the inventory cap, fusing and its coin cost, and
 * equipping through the Relic and equip menus. A backend substitute serves a special chest table
 * in the last test. After each action the tests read the Store balances and the PlayerDataManager
 * slots to see what was spent and what was kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// Relics: chests bought and opened, the inventory cap, fusing, equipping from the relic menu and the relic on the hero.
public class RelicTests : GameTest
{
	[Fact]
	public void ChestBoughtInTheShopOpensIntoTheInventory()
	{
		ToMainMenu(false);
		// Marks the chest tutorial as done, so the normal button charges instead of giving the
		// free first chest that TutorialTests checks.
		SecurePrefs.SetInt("Chest_tutorial", 1);
		// Exactly the price is added, so a gem balance of 0 afterwards proves one charge. A chest
		// balance of 0 shows the bought chest was opened at once into a single slot of 1 to 5
		// stars.
		Store.AddGem(RelicManager.chests[0].price);
		var shop = UIController.Instance.OpenShop(false, true).GetComponent<ShopDialog>();
		Click(shop, "NormalBtn");
		Assert.InRange(PlayerDataManager.Instance.GetAllRelicSlot().Single().star, 1, 5);
		Assert.Equal(0, Store.gem);
		Assert.Equal(0, Store.GetBalance(RelicManager.chests[0].storeId));
	}

	[Fact]
	public void PandoraNeverGivesOneStarAndAFullInventoryRefusesChests()
	{
		ToMainMenu(false);
		var pandora = RelicManager.chests[1];
		// Twenty chests are each given and opened, every one landing on 2 to 5 stars, and together
		// they fill the inventory to 20 slots.
		for (int i = 0; i < 20; i++) {
			Store.Give(pandora.storeId, 1);
			Assert.InRange(pandora.Open().star, 2, 5);
		}
		// With 20 slots taken, BuyPandora leaves both the slot count and the 100 gems unchanged.
		Store.AddGem(100);
		RelicManager.BuyPandora();
		Assert.Equal(20, PlayerDataManager.Instance.GetRelicSlotCount());
		Assert.Equal(100, Store.gem);
	}

	[Fact]
	public void FuseCostsCoinsPerMaterialStarAndStopsAtFiveStars()
	{
		ToMainMenu(false);
		var relic = RelicManager.GetRelic(0);
		var slot = relic.Add(4);
		slot.xp = 600;
		var material = relic.Add(3);
		// All 8000 coins are spent by this fuse.
		Store.AddCoin(8000);
		RelicInventorySlot fused = null;
		// Fuse reports its result through the callback, so the test waits up to 10 frames for it;
		// afterwards the material's slot is gone.
		slot.Fuse(s => fused = s, material);
		Assert.True(PlayerLoop.RunUntil(() => fused != null, 10));
		// 600 + 25 * 2 (same relic) passes the 625 of star 4: star 5, where xp stays 0.
		Assert.Equal(5, fused.star);
		Assert.Equal(0, fused.xp);
		Assert.Equal(0, Store.coin);
		Assert.Null(PlayerDataManager.Instance.GetRelicSlot(material.inventoryId));
		// A second fuse into the five-star slot is refused, so the 2000 coins stay and the
		// one-star material keeps its slot; a null callback is accepted.
		var more = relic.Add(1);
		Store.AddCoin(2000);
		slot.Fuse(null, more);
		PlayerLoop.RunFrames(5);
		Assert.Equal(2000, Store.coin);
		Assert.NotNull(PlayerDataManager.Instance.GetRelicSlot(more.inventoryId));
	}

	[Fact]
	public void RelicEquippedFromTheRelicMenuActsOnTheHero()
	{
		ToMainMenu(false);
		var slot = RelicManager.GetRelic(6).Add(2);
		// The hero shown on the menus' top panel is owned from the first look.
		Assert.True(CharacterManager.selectedCharacter.boughtStatus);
		ApplicationController.Instance.GoToMenu("Relic");
		RelicDialog menu = null;
		// Waits up to 300 frames for the Relic menu to load with one entry, the only relic slot.
		Assert.True(PlayerLoop.RunUntil(() => (menu = Object.FindObjectOfType<RelicDialog>()) != null && menu.grid.transform.childCount == 1, 300));
		menu.Select(menu.grid.transform.GetChild(0).GetComponent<UIToggle>());
		Click(menu, "Detail/EquipBtn");
		var equip = Object.FindObjectOfType<RelicEquipDialog>();
		Assert.True(PlayerLoop.RunUntil(() => equip.grid.transform.childCount == 1, 10));
		equip.SelectCharacter(equip.grid.transform.GetChild(0).GetComponent<UIToggle>());
		Click(equip, "ConfirmBtn");
		// Confirming on the first character's entry makes GetEquipped(0) return this slot.
		Assert.Equal(slot.inventoryId, RelicManager.GetEquipped(0).inventoryId);
		var hero = CharacterManager.GetCharacter(0).Spawn().GetComponent<PlayerBehavior>();
		PlayerLoop.RunFrames(2);
		// A freshly spawned hero carries an EquipRelic component that raises its speed by 10
		// percent. Destroying that component restores the base speed one frame later.
		Assert.Equal(hero.stat.speed * 1.1f, hero.stat.modified.speed, 3);
		Object.Destroy(hero.GetComponent<EquipRelic>());
		PlayerLoop.RunFrames(1);
		Assert.Equal(hero.stat.speed, hero.stat.modified.speed, 3);
	}

	// A backend with a special table for the pandora chest only, and its promotion running.
	class PandoraTableBackend : DummyBackendService, IBackendService
	{
		/// <summary>
		/// new hides the base members, but because the class lists IBackendService again, calls
		/// made through that interface reach these versions. It returns one promotion of the
		/// SpecialRelicTable type.
		/// </summary>
		public new List<Promotion> GetPromotions() { return new List<Promotion> { new Promotion(new Dictionary<string, object> { { "id", 9 }, { "promotion_type", (int)Promotion.PromoType.SpecialRelicTable }, { "target_id", -1 }, { "value", 0.0 }, { "validity_start", 0L }, { "validity_end", 4102444800L } }, this) }; }
		/// <summary>
		/// Only chest 1 gets a table, holding relic 4 alone with weight 1; every other chest id
		/// gets null.
		/// </summary>
		public new List<Dictionary<string, object>> GetChestTable(int chestId) { return chestId == 1 ? new List<Dictionary<string, object>> { new Dictionary<string, object> { { "chest_id", 1 }, { "relic_id", 4 }, { "weight", 1.0 } } } : null; }
	}

	[Fact]
	public void SpecialTablePromotionDrawsEachChestFromItsOwnTable()
	{
		ToMainMenu(false);
		// The private cache of special tables is cleared before the test and again in finally, so
		// the tables come from this backend and are not left behind for later tests.
		var cache = typeof(RelicManager).GetField("_specialTables", BindingFlags.NonPublic | BindingFlags.Static);
		cache.SetValue(null, null);
		// Replaces the app controller's private backend by reflection with the substitute above.
		typeof(ApplicationController).GetField("_backendService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ApplicationController.Instance, new GameObject().AddComponent<PandoraTableBackend>());
		try {
			Assert.True(RelicManager.useSpecialTable);
			Assert.Equal(4, RelicManager.GetRandomRelic(1).id);
			// Relic 4 is in no table of the normal chest.
			for (int i = 0; i < 20; i++) Assert.NotEqual(4, RelicManager.GetRandomRelic(0).id);
		} finally { cache.SetValue(null, null); }
	}
}
