using System.Linq;
using Fentaza.Framework;
using UnityEngine;
using Xunit;

/// The relic menu's grid, the Oracle's attack, the Hades revive played out and the game's text.
public class SlipTests : PlayTest
{
	[Fact]
	public void RelicMenuShowsEveryOwnedRelic()
	{
		ToMainMenu(false);
		RelicManager.GetRelic(0).Add(1);
		RelicManager.GetRelic(6).Add(2);
		ApplicationController.Instance.GoToMenu("Relic");
		RelicDialog menu = null;
		Assert.True(PlayerLoop.RunUntil(() => (menu = Object.FindObjectOfType<RelicDialog>()) != null && menu.grid.transform.childCount == 2, 300));
		// Frames for the buttons to lay out before their state is read.
		PlayerLoop.RunFrames(3);
		var buttons = Enumerable.Range(0, 2).Select(i => menu.grid.transform.GetChild(i).gameObject).ToList();
		Assert.All(buttons, b => Assert.True(b.activeSelf));
		UICamera.Notify(buttons[1], "OnClick", null);
		PlayerLoop.RunFrames(3);
		Assert.Equal("Swiftness", menu.relicName.text);
		Assert.Equal("Move 10% faster.", menu.relicDesc.text);
		// Discarded (confirmed by its yes button), the relic's button goes; the other stays.
		UICamera.Notify(menu.discardBtn, "OnClick", null);
		UICamera.Notify(Object.FindObjectOfType<ConfirmationDialog>().transform.Find("YesBtn").gameObject, "OnClick", null);
		PlayerLoop.RunFrames(5);
		// Button references taken before the discard: the removed relic's button is hidden and the
		// other stays active.
		Assert.False(buttons[1].activeSelf);
		Assert.True(buttons[0].activeSelf);
		// The detail panel clears with it, so no discard button is left for the removed relic.
		Assert.Equal("", menu.relicName.text);
		Assert.False(menu.discardBtn.activeSelf);
	}

	[Fact]
	public void OracleDropsItsFireballAheadAndStrikesACloseZombieInMelee()
	{
		var game = Play<EndlessMode>(() => {
			Store.Give("character_2", 1);
			CharacterManager.SelectCharacter(2);
			CharacterManager.SelectSkin(20);
			ApplicationController.Instance.StartGame();
		});
		var oracle = Assert.IsType<Oracle>(game.player.GetComponent<PlayerBehavior>());
		// Fires only once she stands and the weapon is ready, or the press could be ignored.
		Assert.True(PlayerLoop.RunUntil(() => oracle.motion.onGround && oracle.weapon.CanAttack));
		var drop = oracle.transform.Find("drop").position;
		Input.PressKey(KeyCode.X);
		ExplodingProjectile ball = null;
		Assert.True(PlayerLoop.RunUntil(() => (ball = Object.FindObjectOfType<ExplodingProjectile>()) != null, 100));
		// The fireball lands within 1.5 units of the "drop" point on x.
		Assert.InRange(ball.transform.position.x, drop.x - 1.5f, drop.x + 1.5f);
		// With no zombie close, the attack is ranged, not melee.
		Assert.False(oracle.animator.GetBool("isMelee"));
		// Spawns a zombie half a unit ahead, using the facing direction as the sign on x.
		var z = ZombieManager.GetZombie(0, oracle.transform.position + new Vector3(0.5f * (int)oracle.motion.direction, 0, 0)).GetComponent<Zombie>();
		Assert.True(PlayerLoop.RunUntil(() => z.ready && oracle.weapon.CanAttack));
		Input.PressKey(KeyCode.X);
		// One step is enough for the melee flag to be set.
		PlayerLoop.Step();
		Assert.True(oracle.animator.GetBool("isMelee"));
		// A null zombie counts too, as it may be destroyed once killed.
		Assert.True(PlayerLoop.RunUntil(() => z == null || z.target.IsDead || z.target.CurrentHealth < z.target.MaxHealth, 100));
		// Her aura sets a zombie behind her, that she does not strike, on fire.
		var behind = ZombieManager.GetZombie(0, oracle.transform.position - new Vector3(0.5f * (int)oracle.motion.direction, 0, 0)).GetComponent<Zombie>();
		Assert.True(PlayerLoop.RunUntil(() => behind.ready && behind.GetComponent<Burning>() != null, 300));
	}

	[Fact]
	public void HadesReviveSequencePlaysToTheEnd()
	{
		var p = Endless();
		var game = (BasicGame)GameController.Instance;
		p.target.Hurt(1000, p.transform.position, null);
		Assert.True(PlayerLoop.RunUntil(() => game.state == GameController.GameState.Dead));
		// A zombie spawned while the hero is dead, listed before the revive, which must kill it.
		BasicZombieSpawner.Instance.SpawnZombie(0);
		PlayerLoop.Step();
		var doomed = Zombie.zombies.ToList();
		game.UseHadesRevive();
		// The Hades object going away marks the end of the sequence.
		Assert.True(PlayerLoop.RunUntil(() => Object.FindObjectOfType<Hades>() == null, 300));
		Assert.Equal(GameController.GameState.Run, game.state);
		Assert.False(p.target.IsDead);
		Assert.All(doomed, z => Assert.True(z == null || z.target.IsDead));
	}

	[Fact]
	public void RemindersAndTheDailyBonusReadAsText()
	{
		ToMainMenu(false);
		MessageDialog news = null;
		Assert.True(PlayerLoop.RunUntil(() => (news = UIController.Instance.GetComponentInChildren<MessageDialog>()) != null, 200));
		news.Close();
		SimpleMessage bonus = null;
		Assert.True(PlayerLoop.RunUntil(() => (bonus = UIController.Instance.GetComponentInChildren<SimpleMessage>()) != null, 10));
		Assert.Equal("Day 1 bonus! Come back tomorrow for more.", bonus.label.text);
		// The hero shown on the menus is owned; a run spends one of its full stamina.
		var hoplite = CharacterManager.selectedCharacter;
		hoplite.GetStamina();
		// Spending one stamina leaves it short of full, so pausing schedules the recovery notice.
		hoplite.UseStamina(1);
		// RequireReceiver makes a missing pause handler an error.
		ApplicationController.Instance.SendMessage("OnApplicationPause", true, SendMessageOptions.RequireReceiver);
		Assert.Equal("Hooray!: Hoplite is fully recovered and ready to fight!", FentazaSDK.Notification.Scheduled[0]);
		// Notices are keyed by id: 0 for recovery, 1001 for the return reminder.
		Assert.Equal("Where are you?: Your warriors are waiting. The horde is coming back!", FentazaSDK.Notification.Scheduled[1001]);
	}
}
