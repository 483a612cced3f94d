using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The temple's screens as a player clicks them from the main menu: the back buttons and key of the hub's menus, the hub's
// markers and the relics' texts.
public class ScreenSlipTests : GameTest
{
	[Fact]
	public void HubMarksTheDaySevenChestTheAlmanacRewardAGamesKillsReadiedAndAHeroTheGemsBuy()
	{
		// The last reward was given yesterday at step 6, so today's login gives the day-seven
		// chest awaited below.
		Storage.Serialize(DateTime.Now.AddDays(-1), "lastGivenTime");
		Storage.Serialize(6, "lastReward");
		ToMainMenu();
		MessageDialog news = null;
		Assert.True(PlayerLoop.RunUntil(() => (news = UIController.Instance.GetComponentInChildren<MessageDialog>()) != null));
		// The news dialog comes first. The daily reward follows only once it is closed.
		news.Close();
		Assert.True(PlayerLoop.RunUntil(() => Store.GetBalance(RelicManager.chests[0].storeId) == 1));
		// Earlier games killed 9 walkers: the almanac's first reward waits for one more.
		MissionManager.Instance.Publish("KillSkin0", 9);
		Click(GameObject.Find("MainMenu").transform, "PlayBtn");
		Assert.True(PlayerLoop.RunUntil(() => GameController.Instance is EndlessMode g && g.state == GameController.GameState.Run));
		var hero = GameController.Instance.player.GetComponent<PlayerBehavior>();
		Assert.True(PlayerLoop.RunUntil(() => {
			// Walks a copy, since kills can change the live list.
			foreach (var z in Zombie.zombies.ToArray())
				if (z.ready && !z.target.IsDead) z.target.Hurt(1000f, z.transform.position, hero);
			return ZombieManager.GetAlmanacRewards().Any(r => r.unlockStatus);
		}));
		// The hero's death ends the game and brings up the game over dialog.
		hero.target.Hurt(1000f, hero.transform.position);
		GameOverDialog over = null;
		Assert.True(PlayerLoop.RunUntil(() => (over = UnityEngine.Object.FindObjectOfType<GameOverDialog>()) != null));
		Click(over, "HomeBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MainMenu")));
		// Exactly character 1's price, so the hub marks a hero the gems can buy.
		Store.AddGem(CharacterManager.GetCharacter(1).price);
		var hub = ToHub();
		Assert.True(hub.almanacMarker.activeSelf && hub.chestStashMarker.activeSelf && hub.characterMarker.activeSelf);
	}

	[Fact]
	public void RelicMenuNamesEveryRelicItsBackBtnLeavesFuseModeThenTheMenuAndTheBackKeyLeavesTheBlessings()
	{
		ToMainMenu();
		var relics = RelicManager.GetAllRelics().Values;
		// id % 5 + 1 spreads stars 1 to 5, e.g. relic 7 gets 3 stars.
		foreach (var r in relics) r.Add(r.id % 5 + 1);
		var hub = ToHub();
		Click(hub, "BtnRelic");
		Assert.True(PlayerLoop.RunUntil(() => Showing("Relic")));
		var menu = GameObject.Find("Relic").GetComponent<RelicDialog>();
		Assert.True(PlayerLoop.RunUntil(() => menu.grid.transform.childCount == relics.Count));
		foreach (Transform b in menu.grid.GetChildList()) {
			UICamera.Notify(b.gameObject, "OnClick", null);
			PlayerLoop.RunFrames(3);
			// No name or description may show a raw "relic." key.
			Assert.DoesNotContain("relic.", menu.relicName.text + menu.relicDesc.text);
		}
		Click(menu, "Detail/FuseBtn");
		Assert.True(menu.fuseMenu.gameObject.activeSelf);
		// The first back only leaves fuse mode. The second leaves the menu.
		Click(menu, "BackBtn");
		Assert.True(Showing("Relic") && menu.relicDetail.gameObject.activeSelf && !menu.fuseMenu.gameObject.activeSelf);
		Click(menu, "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		Click(hub, "BtnBlessing");
		Assert.True(PlayerLoop.RunUntil(() => Showing("Blessing")));
		Input.PressKey(KeyCode.Escape);
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
	}

	[Fact]
	public void FuseTakesNeitherTheBaseAsItsOwnMaterialNorAnOrbFromARemovedMaterial()
	{
		ToMainMenu();
		var slots = new[] { RelicManager.GetRelic(0).Add(1), RelicManager.GetRelic(0).Add(1), RelicManager.GetRelic(6).Add(1) };
		Store.AddCoin(10000);
		var hub = ToHub();
		Click(hub, "BtnRelic");
		Assert.True(PlayerLoop.RunUntil(() => Showing("Relic")));
		var menu = GameObject.Find("Relic").GetComponent<RelicDialog>();
		Assert.True(PlayerLoop.RunUntil(() => menu.grid.transform.childCount == 3));
		// Buttons are named by inventory id padded to five digits, e.g. 42 gives "00042".
		Click(menu.grid, slots[0].inventoryId.ToString("00000"));
		Click(menu, "Detail/FuseBtn");
		// The base's own button, then the second relic taken and put back, then the third: one material.
		foreach (int i in new[] { 0, 1, 1, 2 }) Click(menu.grid, slots[i].inventoryId.ToString("00000"));
		Click(menu, "Fuse/FuseBtn");
		// The cleared label marks the end of the fuse animation. Only one tween container may
		// remain, so no orb is left from the removed material.
		Assert.True(PlayerLoop.RunUntil(() => menu.expIncreaseLabel.text == "", 300));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<TweenContainer>());
		Assert.True(PlayerLoop.RunUntil(() => menu.relicDetail.gameObject.activeSelf, 300));
		// The base and the relic put back stay; only the third is used up.
		Assert.NotNull(PlayerDataManager.Instance.GetRelicSlot(slots[0].inventoryId));
		Assert.NotNull(PlayerDataManager.Instance.GetRelicSlot(slots[1].inventoryId));
		Assert.Null(PlayerDataManager.Instance.GetRelicSlot(slots[2].inventoryId));
	}
}
