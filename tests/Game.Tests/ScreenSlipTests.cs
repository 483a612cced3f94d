using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The temple's screens as a player clicks them from the main menu: the way home after a trial, the back buttons and key of the
// hub's menus, the hub's markers, the level select's stamina and the relics' texts.
public class ScreenSlipTests : GameTest
{
	static MenuHub ToHub()
	{
		Click(GameObject.Find("MainMenu").transform, "TempleBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		return GameObject.Find("MenuHub").GetComponent<MenuHub>();
	}

	[Fact]
	public void AfterATrialBackGoesFromCharacterToTheHubThenTheMainMenu()
	{
		ToMainMenu();
		Click(ToHub(), "BtnCharacter");
		Assert.True(PlayerLoop.RunUntil(() => Showing("Character")));
		Click(GameObject.Find("Character").transform, "TrialBtn");
		Assert.True(PlayerLoop.RunUntil(() => GameController.Instance is DummyGame g && g.state == GameController.GameState.Run));
		var hero = GameController.Instance.player.GetComponent<PlayerBehavior>();
		hero.target.Hurt(1000f, hero.transform.position);
		Assert.True(PlayerLoop.RunUntil(() => Showing("Character")));
		Click(GameObject.Find("Character").transform, "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		Click(GameObject.Find("MenuHub").transform, "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MainMenu")));
	}
}
