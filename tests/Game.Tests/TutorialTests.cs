/*
 * Checks the first-time tutorials on a new save in endless play, in the shop and in hero
 * selection. The done flags are read from SecurePrefs and from the TutorialModule children of
 * TutorialManager. The last test copies the save folder and points the persistent data path at the
 * copy, so the second start reads the flags the first one wrote.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The tutorials on a new save (revive, chest, how to play): what each first time gives, then its done flag after a restart.
public class TutorialTests : PlayTest
{
	/// <summary>
	/// Waits for a ready, living zombie, so the kill can be credited to an attacker, then hits the
	/// hero for 100000 and waits for the Dead state.
	/// </summary>
	static void Die(PlayerBehavior p, BasicGame game)
	{
		Assert.True(PlayerLoop.RunUntil(() => Zombie.zombies.Any(z => z.ready && !z.target.IsDead)));
		p.target.Hurt(100000, p.transform.position, Zombie.zombies.First(z => !z.target.IsDead));
		Assert.True(PlayerLoop.RunUntil(() => game.state == GameController.GameState.Dead));
	}

	[Fact]
	public void FirstHadesReviveIsFreeTheSecondAsksForTokens()
	{
		var p = Endless();
		var game = (BasicGame)GameController.Instance;
		var bm = BlessingManager.Instance;
		Die(p, game);
		game.UseHadesRevive();
		// Fires the CastSpell animation event by hand, so the free revive completes at once and
		// the game is back in Run.
		Object.FindObjectOfType<Hades>().GetComponent<Animator>().FireEvent("CastSpell");
		Assert.Equal(GameController.GameState.Run, game.state);
		Assert.Equal(1, (int)SecurePrefs.GetInt("revive_tutorial", 0));
		Die(p, game);
		game.UseHadesRevive();
		Assert.Equal(GameController.GameState.Dead, game.state);
		var offer = GameObject.Find("GemConfirmDialog(Clone)").GetComponent<ConfirmationDialog>();
		// The second revive is offered at twice the revive price.
		Assert.Equal((2 * bm.revivePrice).ToString(), offer.price.text);
		// Declined, the frozen game runs on.
		UICamera.Notify(offer.transform.Find("NoBtn").gameObject, "OnClick", null);
		Assert.Equal(1f, Time.timeScale);
		// offer compares equal to null once its object is destroyed, through Unity's == on
		// objects, so the dialog must close within 100 frames.
		Assert.True(PlayerLoop.RunUntil(() => offer == null, 100));
		NoErrors();
	}

	[Fact]
	public void FirstNormalChestIsFreeTheSecondIsPaid()
	{
		ToMainMenu(false);
		var shop = UIController.Instance.OpenShop(false, true).GetComponent<ShopDialog>();
		PlayerLoop.RunFrames(2);
		// Before the first chest, the bundle tab is disabled and the Pandora button hidden.
		Assert.False(shop.bundTabBtn.isEnabled);
		Assert.False(shop.transform.Find("PandoraBtn").gameObject.activeSelf);
		Click(shop, "NormalBtn");
		Assert.Single(PlayerDataManager.Instance.GetAllRelicSlot());
		Assert.Equal(0, Store.gem);
		Assert.True(shop.bundTabBtn.isEnabled);
		// With no gems, the second click adds nothing. Once exactly the price has been added, the
		// third click adds the second relic and spends every gem.
		Click(shop, "NormalBtn");
		Assert.Single(PlayerDataManager.Instance.GetAllRelicSlot());
		Store.AddGem(RelicManager.chests[0].price);
		Click(shop, "NormalBtn");
		Assert.Equal(2, PlayerDataManager.Instance.GetAllRelicSlot().Count());
		Assert.Equal(0, Store.gem);
		var chest = TutorialManager.Instance.GetComponentsInChildren<TutorialModule>(true).Single(m => m.name == "Chest");
		Assert.True(chest.IsDone);
	}

	[Fact]
	public void SelectingAHeroRunsHowToPlayOnceAndTheFlagsOutlastARestart()
	{
		ToMainMenu(false);
		var howTo = TutorialManager.Instance.GetComponentsInChildren<TutorialModule>(true).Single(m => m.name == "HowToPlay");
		Assert.False(howTo.IsDone);
		// Selecting the current hero again is enough to run HowToPlay to the end.
		CharacterManager.SelectCharacter(CharacterManager.selectedCharacter);
		Assert.True(howTo.IsDone && !howTo.isStarted);
		// A restart: the world goes, the save folder is read again from its files.
		Dispose();
		// Dispose comes first, so the files are copied from the first world's save only after that
		// world has ended.
		var again = saveDir + "-again";
		Directory.CreateDirectory(again);
		foreach (var f in Directory.GetFiles(saveDir)) File.Copy(f, Path.Combine(again, Path.GetFileName(f)));
		System.Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", again);
		Play<EndlessMode>(() => ApplicationController.Instance.StartGame());
		// After the restart, only FirstRun and HowToPlay may be marked done.
		Assert.True(TutorialManager.Instance.GetComponentsInChildren<TutorialModule>(true).All(m => m.IsDone == (m.name == "FirstRun" || m.name == "HowToPlay")));
		// The pause button waits for the first run and for no tutorial in progress.
		PlayerLoop.Step();
		Assert.True(GameObject.Find("PauseBtn").GetComponent<UIButton>().isEnabled);
		NoErrors();
	}
}
