/*
 * Exercises the economy on the booted game: buying characters, skins, gem packs and bundles, coin
 * shortfalls paid in gems, stamina regeneration and refills, news with the daily reward streak,
 * event quests, missions with achievements, the result screen's record, almanac rewards and drop
 * tables. Most tests start at ToMainMenu(false) and then call the managers or dialogs directly,
 * using Open to show a dialog prefab through UIController. Purchases and backend replies may land
 * frames later, so tests step PlayerLoop until a flag or count changes. NextDailyReward writes the
 * stored last date and day before asking DummyBackendService which day comes next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentaza.Framework;
using GooglePlayGames;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// Characters, shop and economy, daily rewards and news, missions, almanac, on the booted program.
public class EconomyTests : GameTest
{
	/// <summary>
	/// Loads the prefab from Resources, shows it through UIController with the given arguments and
	/// returns its component T.
	/// </summary>
	internal static T Open<T>(string path, params object[] args) where T : Component
	{
		return UIController.Instance.Show(Resources.Load<GameObject>(path), args).GetComponent<T>();
	}

	[Fact]
	public void CharacterIsBoughtWithGemsThenSelected()
	{
		ToMainMenu(false);
		var archer = CharacterManager.GetCharacter(1);
		Store.AddGem(archer.price);
		bool bought = false;
		// The purchase reports through a callback that may run later, so the test waits up to 10
		// frames for it.
		CharacterManager.BuyCharacter(archer, () => bought = true);
		Assert.True(PlayerLoop.RunUntil(() => bought, 10));
		Assert.True(archer.boughtStatus);
		Assert.Equal(0, Store.gem);
		CharacterManager.SelectCharacter(archer);
		Assert.Equal(1, PlayerDataManager.Instance.selectedChar);
		PlayerDataManager.Instance.SaveUpgradeLevel(1, 0, 1);
		// Level 1 of upgrade 0 is expected to give a 1.1 multiplier.
		Assert.Equal(1.1f, archer.upgrade.GetUpgrade(0));
	}

	[Fact]
	public void TicketsDiscountAPromotedCharacterAndAreUsedUp()
	{
		ToMainMenu(false);
		var oracle = CharacterManager.GetCharacter(2);
		Store.Give("ticket_2", 1);
		// One ticket gives 200, which means a full price of 300 with a third (100) taken off.
		Assert.Equal(200, oracle.GetPromoPrice());
		// Each ticket takes a third off: four or more make it free.
		Store.Give("ticket_2", 3);
		CharacterManager.BuyCharacter(oracle);
		PlayerLoop.RunFrames(3);
		Assert.True(oracle.boughtStatus);
		// A balance of 0 shows that all four tickets were spent, not just the three needed.
		Assert.Equal(0, Store.GetBalance("ticket_2"));
	}

	[Fact]
	public void CoinShortfallIsPaidInGems()
	{
		ToMainMenu(false);
		Store.AddCoin(300);
		Store.AddGem(5);
		// 300 coins are on hand for a 500-coin cost, leaving a 200-coin shortfall.
		var request = new NonStoreRequest(Store.COIN, 500);
		request.Buy();
		UIController.Instance.GetComponentInChildren<ConfirmationDialog>().Yes();
		Assert.True(request.result);
		Assert.Equal(0, Store.coin);
		// The shortfall cost 2 of the 5 gems, so the test expects 100 coins per gem, and all 300
		// coins were spent.
		Assert.Equal(3, Store.gem);
	}

	[Fact]
	public void StaminaRegeneratesOnePointAPeriodKeepingTheRest()
	{
		ToMainMenu(false);
		var pc = CharacterManager.GetCharacter(0);
		double now = ApplicationController.Instance.GetBackendService().ServerTime.ToUnix();
		PlayerDataManager.Instance.SetStamina(0, 0);
		PlayerDataManager.Instance.SetLastAdded(0, now - 1500);
		// With 1500 seconds passed, 2 points and about 300 seconds left imply a 600-second period:
		// 1500 = 2 × 600 + 300.
		Assert.Equal(2, pc.GetStamina());
		Assert.InRange(pc.GetTimeLeft(), 299f, 301f);
		PlayerDataManager.Instance.SetLastAdded(0, now - 6000);
		// 6000 seconds would be 10 periods, yet the count stops at 3, the cap.
		Assert.Equal(3, pc.GetStamina());
		// Using stamina from full starts the countdown.
		pc.UseStamina(1);
		Assert.Equal(2, pc.GetStamina());
		// From full, the countdown starts over at the whole 600-second period.
		Assert.InRange(pc.GetTimeLeft(), 599f, 600f);
	}

	[Fact]
	public void SpeedUpDialogRefillsStaminaByGemsAndByVideo()
	{
		ToMainMenu(false);
		var pc = CharacterManager.GetCharacter(0);
		PlayerDataManager.Instance.SetStamina(0, 0);
		PlayerDataManager.Instance.SetLastAdded(0, ApplicationController.Instance.GetBackendService().ServerTime.ToUnix());
		// Exactly the speed-up price, so a gem count of 0 afterwards proves the charge.
		Store.AddGem(CharacterManager.SPEED_UP_PRICE);
		var dialog = Open<SpeedUpDialog>("UI/Economy/SpeedUpDialog", pc);
		Click(dialog, "GemBtn");
		Assert.Equal(3, pc.GetStamina());
		Assert.Equal(0, Store.gem);
		// The gem refill is expected to close and destroy the dialog.
		Assert.True(dialog == null);
		dialog = Open<SpeedUpDialog>("UI/Economy/SpeedUpDialog", pc);
		Click(dialog, "VideoBtn");
		// The video path can take many frames, and it must bring stamina to 4, one above the cap
		// of 3 seen after regeneration.
		Assert.True(PlayerLoop.RunUntil(() => pc.GetStamina() == 4, 1000));
	}

	[Fact]
	public void SkinIsBoughtAndItsEffectActsOnTheHero()
	{
		ToMainMenu(false);
		var skin = CharacterManager.GetSkin(1);
		Store.AddGem(skin.price);
		CharacterManager.BuySkin(skin);
		PlayerLoop.RunFrames(3);
		Assert.True(CharacterManager.GetSkin(1).unlockStatus);
		// The effect manager is spawned before the hero takes the skin.
		Scenes.Spawn("Characters/SkinEffectManager");
		var hero = CharacterManager.GetCharacter(0).Spawn().GetComponent<PlayerBehavior>();
		hero.SetSkin(skin);
		// Skin 1 is expected to raise damage by 25%, compared to three decimal places.
		Assert.Equal(hero.stat.damage * 1.25f, hero.stat.modified.damage, 3);
	}

	[Fact]
	public void GemPackFromTheShopStaysUnpaidUntilTheMarketPays()
	{
		ToMainMenu(false);
		// Counts gem-change events, so the test can check that the unpaid attempt raised none.
		int changes = 0;
		((SoomlaService)FentazaSDK.Instance.iapService).onGemChanged += (balance, diff) => changes++;
		var shop = UIController.Instance.OpenShop(false).GetComponent<ShopDialog>();
		Assert.True(PlayerLoop.RunUntil(() => shop.gemGrid.transform.childCount == 3, 100));
		var buy = shop.gemGrid.transform.GetChild(0).Find("BuyBtn").gameObject;
		UICamera.Notify(buy, "OnClick", null);
		PlayerLoop.RunSeconds(1f);
		// The first click, without a market payment, must leave the gem count untouched.
		Assert.Equal(0, Store.gem);
		SoomlaStore.TestMarketPaysNext = true;
		UICamera.Notify(buy, "OnClick", null);
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(100, Store.gem);
		// One change in total: only the paid second click changed the balance.
		Assert.Equal(1, changes);
	}

	[Fact]
	public void BundleOnPromotionGivesItsContents()
	{
		ToMainMenu(false);
		var shop = UIController.Instance.OpenShop(false, false, true).GetComponent<ShopDialog>();
		Assert.True(PlayerLoop.RunUntil(() => shop.bundleGrid.transform.childCount == 1, 100));
		PlayerLoop.RunFrames(2);
		SoomlaStore.TestMarketPaysNext = true;
		UICamera.Notify(shop.bundleGrid.transform.GetChild(0).Find("BuyBtn").gameObject, "OnClick", null);
		PlayerLoop.RunSeconds(1f);
		Assert.Equal(50, Store.gem);
		Assert.Equal(1000, Store.coin);
		// Single also requires that the bundle added exactly one relic slot.
		Assert.Equal(0, PlayerDataManager.Instance.GetAllRelicSlot().Single().relicId);
	}

	[Fact]
	public void NewsShowsThenTheDailyRewardIsGivenOncePerDay()
	{
		ToMainMenu(false);
		MessageDialog news = null;
		// The news dialog appears on its own after reaching the main menu; the test waits up to
		// 200 frames for it.
		Assert.True(PlayerLoop.RunUntil(() => (news = UIController.Instance.GetComponentInChildren<MessageDialog>()) != null, 200));
		Assert.Equal("Welcome", news.title.text);
		news.Close();
		// Closing the news is expected to hand out the daily reward of 2000 coins along with a
		// SimpleMessage.
		Assert.True(PlayerLoop.RunUntil(() => Store.coin == 2000, 10));
		Assert.NotNull(UIController.Instance.GetComponentInChildren<SimpleMessage>());
		ApplicationController.Instance.ShowNews();
		PlayerLoop.RunFrames(5);
		// Showing the news again on the same day must not pay a second reward.
		Assert.Equal(2000, Store.coin);
	}

	static int NextDailyReward(int daysAgo, int lastReward)
	{
		Storage.Serialize(DateTime.Now.AddDays(-daysAgo), "lastGivenTime");
		Storage.Serialize(lastReward, "lastReward");
		int day = -1;
		// The helper returns straight after this call, so day stays -1 unless the callback runs
		// before CheckDailyRewards returns.
		new GameObject().AddComponent<DummyBackendService>().CheckDailyRewards(d => day = d);
		return day;
	}

	[Fact]
	public void DailyStreakGoesOnNextDayAndRestartsAfterAGapOrDaySeven()
	{
		// Traced cases: given yesterday after day 3 gives day 4; already given today gives 0
		// (nothing due); a two-day gap restarts at 1; yesterday after day 7 restarts at 1; today
		// after day 7 gives 0.
		Assert.Equal(4, NextDailyReward(1, 3));
		Assert.Equal(0, NextDailyReward(0, 3));
		Assert.Equal(1, NextDailyReward(2, 3));
		Assert.Equal(1, NextDailyReward(1, 7));
		Assert.Equal(0, NextDailyReward(0, 7));
	}

	[Fact]
	public void EventProgressSavedBeforeTheQuestsAreFetchedOrForNoQuestStillCompletes()
	{
		var go = new GameObject("Data");
		// Only the save is loaded, without the main menu, so the event quests have not been
		// fetched when progress is saved.
		LoadSave(go);
		var backend = go.GetComponent<DummyBackendService>();
		int[] rewards = null, none = null;
		backend.SaveEventProgress(1, 10, (from, to, r) => rewards = r);
		// Event 99 has no quest; its callback must still run, with an empty reward list.
		backend.SaveEventProgress(99, 10, (from, to, r) => none = r);
		Assert.True(PlayerLoop.RunUntil(() => rewards != null && none != null, 10));
		Assert.Equal(new[] { 0 }, rewards);
		Assert.Empty(none);
	}

	[Fact]
	public void EventQuestProgressReachesItsRewardsAndTheCardShowsIt()
	{
		ToMainMenu(false);
		var backend = ApplicationController.Instance.GetBackendService();
		var quest = backend.GetEventQuests().Single();
		int[] rewards = null;
		// A progress of 60 is expected to reach rewards 0 and 1 at once.
		backend.SaveEventProgress(quest.id, 60, (from, to, r) => rewards = r);
		Assert.True(PlayerLoop.RunUntil(() => rewards != null, 10));
		Assert.Equal(new[] { 0, 1 }, rewards);
		rewards = null;
		backend.SaveEventProgress(quest.id, 50, (from, to, r) => rewards = r);
		Assert.True(PlayerLoop.RunUntil(() => rewards != null, 10));
		// 50 more makes 110, which reaches reward 2, so progress adds up across calls instead of
		// replacing.
		Assert.Equal(new[] { 2 }, rewards);
		var card = UIController.Instance.ShowQuestCard(quest).GetComponent<QuestCard>();
		card.AnimateProgress(60, 110);
		PlayerLoop.RunSeconds(2);
		// After animating from 60 to 110 over two seconds, the label shows the total above the
		// goal of 100, not capped at it.
		Assert.Equal("110/100", card.progressLabel.text);
	}

	[Fact]
	public void MissionSavesProgressThenCompletesAndReportsItsAchievement()
	{
		ToMainMenu(false);
		MissionManager.Instance.Publish("Bounce", 10);
		MissionManager.Instance.Save();
		// Save writes the Bounce mission's progress to row 11 of unlockables.
		Assert.Equal(10.0, Convert.ToDouble(SQLite.ExecuteQuery("SELECT progress FROM unlockables WHERE id = 11")[0]["progress"]));
		MissionManager.Instance.Publish("Kill", 500);
		// 500 kills complete the mission that unlocks skin 1 and report ach_kill_500 to the play
		// services platform.
		Assert.True(CharacterManager.GetSkin(1).unlockStatus);
		Assert.Contains(PlayGamesPlatform.Instance.Achievements, a => a.id == "ach_kill_500");
	}

	[Fact]
	public void ShownResultSubmitsTheRecordOnceWithExpAndBonusGems()
	{
		ToMainMenu(false);
		var monitor = new GameObject("Record").AddComponent<RecordMonitor>();
		monitor.ResetRecord(0);
		RecordMonitor.AddCoin(120);
		RecordMonitor.AddExp(250);
		var result = new GameObject("Result").AddComponent<GameOverDialog>();
		result.ShowResult(null);
		result.ShowResult(null);
		// ShowResult is called twice, and 120 coins rather than 240 show the record is paid only
		// once.
		Assert.Equal(120, Store.coin);
		// 250 exp: level 0 (100) and level 1 (150) passed, 1 + 2 bonus gems.
		Assert.Equal(2, CharacterManager.GetCharacter(0).GetLevel());
		Assert.Equal(3, Store.gem);
		Assert.Contains(PlayGamesPlatform.Instance.Scores, s => s.Key == RecordMonitor.LEADERBOARD_ID);
	}

	[Fact]
	public void AlmanacRewardIsClaimedOnceAfterTheKills()
	{
		ToMainMenu(false);
		MissionManager.Instance.Publish("KillSkin0", 10);
		var reward = ZombieManager.GetAlmanacRewardByUnlockId(100);
		Assert.True(ZombieManager.ClaimReward(reward));
		// The second claim of the same reward is refused and pays nothing more, leaving the 5 gems
		// from the first.
		Assert.False(ZombieManager.ClaimReward(reward));
		Assert.Equal(5, Store.gem);
	}

	[Fact]
	public void ExclusiveDropWhoseRollMissesEveryEntryDropsNothing()
	{
		var drops = new GameObject("Drops").AddComponent<DropManager>();
		var table = ScriptableObject.CreateInstance<DropData>();
		table.exclusive = true;
		// With a total weight of 1 and a single entry of weight 0, the roll matches no entry.
		table.totalWeight = 1;
		table.dropList = new List<RandomElement> { new RandomElement { weight = 0, minCount = 1, maxCount = 1, obj = new GameObject("Coin") } };
		drops.GetDrop(table, Vector3.zero);
		// Only the template object named Coin may exist; a dropped copy would make a second match.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Coin"));
	}
}
