using UnityEngine;
using Xunit;

/// The main menu's mode buttons (defend, timed attack): a click loads the mode's scene and its game runs.
public class ButtonTests : PlayTest
{
	[Theory]
	[InlineData("DefendScene", typeof(DefendMode))]
	[InlineData("TimedScene", typeof(TimedAttackMode))]
	public void ModeButtonOfTheMainMenuStartsItsGame(string button, System.Type mode)
	{
		var game = Play<GameController>(() => UICamera.Notify(GameObject.Find("MainMenu").transform.Find(button).gameObject, "OnClick", null));
		Assert.IsType(mode, game);
		Assert.Equal(button, Application.loadedLevelName);
	}
}
