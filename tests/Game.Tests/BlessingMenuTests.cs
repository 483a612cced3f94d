using UnityEngine;
using Xunit;

// The blessing roll: the blessing screen as a player reaches it from the menu hub, clicking its buttons.
public class BlessingMenuTests : GameTest
{
	static string Text(Component c, string path) { return c.transform.Find(path).GetComponent<UILabel>().text; }

	[Fact]
	public void FreeRollFromTheHubGivesTokensUntilTheRegenThenPaidRollWantsGems()
	{
		ToMainMenu();
		var hub = ToHub();
		Assert.True(hub.freeBlessingMarker.activeSelf);
		Click(hub, "BtnBlessing");
		Assert.True(Showing("Blessing"));
		var menu = GameObject.Find("Blessing").GetComponent<BlessingMenu>();
		var bm = BlessingManager.Instance;
		// The first free roll shows all three blessings and tops each up to one token.
		Click(menu, "FreeRollBtn");
		Assert.Equal("blessing_hades, blessing_poseidon, blessing_zeus", Text(menu, "Result"));
		Assert.True(Text(menu, "Zeus") == "1" && Text(menu, "Poseidon") == "1" && Text(menu, "Hades") == "1");
		Assert.True(menu.freeRollButton.activeSelf);
		// The next one starts the regen: the button hides and the hub's marker goes off.
		Click(menu, "FreeRollBtn");
		Assert.False(bm.isAbleToRoll || menu.freeRollButton.activeSelf || UIController.Instance.isSpinAvailable);
		int tokens = bm.zeusCount + bm.poseidonCount + bm.hadesCount;
		// Without gems the paid roll gives nothing and offers the gem shop.
		Click(menu, "PaidRollBtn");
		Assert.Equal(tokens, bm.zeusCount + bm.poseidonCount + bm.hadesCount);
		Assert.NotNull(Object.FindObjectOfType<ConfirmationDialog>());
		Object.FindObjectOfType<ConfirmationDialog>().No();
		Click(menu, "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		Assert.False(hub.freeBlessingMarker.activeSelf);
		Assert.DoesNotContain(Debug.history, e => e.type == LogType.Exception || e.type == LogType.Error);
	}
}
