/*
 * Drives the game through clicks from the main menu and checks what each screen leaves behind:
 * option settings saved with the chosen control scheme used on the first play, a character and
 * skin refused, then bought and selected, a trial run of an unbought hero that returns to the
 * menus, and a relic equipped through its dialog. ToCharacters is the shared route from the main
 * menu through the hub to the character screen. Where a screen or game appears only after frames
 * pass, the tests step PlayerLoop.RunUntil instead of asserting at once.
 */
using UnityEngine;
using Xunit;

// Options, the character menu with its trial, the relic a hero wears: screens reached by clicks from the main menu.
public class CharacterScreenTests : GameTest
{
	static CharacterMenu ToCharacters()
	{
		ToMainMenu(false);
		Click(ToHub(), "BtnCharacter");
		Assert.True(PlayerLoop.RunUntil(() => Showing("Character")));
		return GameObject.Find("Character").GetComponent<CharacterMenu>();
	}

	[Fact]
	public void OptionsAreSavedAndOnTheFirstPlayTheChosenSchemePlays()
	{
		ToMainMenu(false);
		Click(GameObject.Find("MainMenu").transform, "OptionBtn");
		var dialog = Object.FindObjectOfType<OptionDialog>();
		// The level is read before the clicks, so the test needs only a change, not a particular
		// level.
		int quality = QualitySettings.GetQualityLevel();
		Click(dialog, "Quality");
		Click(dialog, "Parallax");
		Assert.NotEqual(quality, QualitySettings.GetQualityLevel());
		// The -1 default makes this fail if nothing was saved under the key.
		Assert.Equal(QualitySettings.GetQualityLevel(), (int)SecurePrefs.GetInt("graphic_settings", -1));
		Assert.Equal(0, (int)SecurePrefs.GetInt("parallax_settings", -1));
		Click(dialog, "CloseBtn");
		// dialog == null uses Unity-style equality, so closing must destroy the dialog, not just
		// hide it.
		Assert.True(dialog == null && Showing("MainMenu"));

		// No had_chosen_control is set in this test, and the first Play is expected to bring up
		// OptionDialog to pick a scheme.
		Click(GameObject.Find("MainMenu").transform, "PlayBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("OptionDialog")));
		Click(GameObject.Find("OptionDialog").transform, "Button");
		Assert.Equal(ControlScheme.VBUTTON_CONTROL, ControlScheme.GetControlString());
		Click(GameObject.Find("OptionDialog").transform, "CloseBtn");
		Assert.True(PlayerLoop.RunUntil(() => GameController.Instance is EndlessMode g && g.state == GameController.GameState.Run));
		// The button scheme chosen above must give the button controls and no joypad in the
		// running game.
		Assert.NotNull(UIController.Instance.GetComponentInChildren<VButtonControlGUI>());
		Assert.Null(UIController.Instance.GetComponentInChildren<JoyPad>());
	}

	[Fact]
	public void CharacterIsRefusedWithoutGemsThenBoughtWithItsSkinAndSelected()
	{
		var menu = ToCharacters();
		Click(menu, "NextBtn");
		// No gems have been given yet, so this purchase must be refused with the not-enough-gems
		// dialog.
		Click(menu, "BuyBtn");
		var refusal = UIController.Instance.GetComponentInChildren<ConfirmationDialog>();
		Assert.Equal(Localization.Get("general.label.NotEnoughGem"), refusal.title.text);
		refusal.No();
		var archer = CharacterManager.GetCharacter(1);
		Assert.False(archer.boughtStatus);
		// Exactly the price is given, so a gem count of 0 afterwards shows the full price was
		// charged.
		Store.AddGem(archer.price);
		Click(menu, "BuyBtn");
		Assert.True(archer.boughtStatus && Store.gem == 0);
		Click(menu, "NextSkinBtn");
		var overlord = CharacterManager.GetSkin(11);
		Assert.Equal(overlord.name, menu.skinName.text);
		// Select stays hidden while the shown skin is not owned.
		Assert.False(menu.selectBtn.activeSelf);
		// The promotional price is what the purchase is expected to cost.
		Store.AddGem(overlord.GetPromoPrice());
		Click(menu, "BuySkinBtn");
		Click(menu, "SelectBtn");
		Assert.Equal(1, PlayerDataManager.Instance.selectedChar);
		Assert.Equal(11, PlayerDataManager.Instance.selectedSkin);
		Click(menu, "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
	}

	[Fact]
	public void TrialFromTheCharacterMenuPlaysTheHeroShownAndComesBackThenBackReachesTheHubAndTheMainMenu()
	{
		// Set beforehand, unlike in the options test, where the first Play shows the
		// control-scheme dialog.
		SecurePrefs.SetInt("had_chosen_control", 1);
		var menu = ToCharacters();
		Click(menu, "NextBtn");
		Click(menu, "TrialBtn");
		Assert.True(PlayerLoop.RunUntil(() => GameController.Instance is DummyGame g && g.state == GameController.GameState.Run));
		var hero = GameController.Instance.player.GetComponent<PlayerBehavior>();
		Assert.Equal(1, hero.pcData.id);
		// A trial plays the hero without buying it.
		Assert.False(CharacterManager.GetCharacter(1).boughtStatus);
		// 1000 damage ends the run, after which the trial is expected to return to the character
		// screen.
		hero.target.Hurt(1000f, hero.transform.position);
		Assert.True(PlayerLoop.RunUntil(() => Showing("Character")));
		Click(GameObject.Find("Character").transform, "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		Click(GameObject.Find("MenuHub").transform, "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MainMenu")));
	}

	[Fact]
	public void RelicChosenForTheHeroFromTheCharacterMenuIsWorn()
	{
		var menu = ToCharacters();
		var slot = RelicManager.GetRelic(6).Add(2);
		Click(menu, "RelicBtn");
		var dialog = Object.FindObjectOfType<RelicSelectDialog>();
		// The relic added above must be the grid's only entry, and it must appear within 10
		// frames.
		Assert.True(PlayerLoop.RunUntil(() => dialog.grid.transform.childCount == 1, 10));
		// Grid entries are named by inventory id padded to five digits, e.g. id 7 gives "00007".
		Click(dialog.grid, slot.inventoryId.ToString("00000"));
		Assert.Equal(RelicManager.GetRelic(slot).name, dialog.relicName.text);
		Click(dialog, "ConfirmBtn");
		Assert.Equal(slot.inventoryId, RelicManager.GetEquipped(0).inventoryId);
		Assert.True(dialog == null && Showing("Character"));
	}
}
