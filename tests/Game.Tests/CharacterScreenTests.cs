using UnityEngine;
using Xunit;

// J3 options, J20 and J9 the character menu with its trial, J21 the relic a hero wears: screens reached by clicks from the main menu.
public class CharacterScreenTests : GameTest
{
	// The hero selected here stays in CharacterManager's statics; the next test reads the one its own save holds.
	public override void Dispose()
	{
		foreach (var n in new[] { "_selectedCharacter", "_selectedSkin" })
			typeof(CharacterManager).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		base.Dispose();
	}

	static void Click(string menu, string button)
	{
		EconomyTests.Click(GameObject.Find(menu).transform, button);
	}

	static void Boot()
	{
		EconomyTests.Boot();
		Assert.True(PlayerLoop.RunUntil(() => Showing("MainMenu")));
	}

	static CharacterMenu ToCharacters()
	{
		Boot();
		Click("MainMenu", "TempleBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
		Click("MenuHub", "BtnCharacter");
		Assert.True(PlayerLoop.RunUntil(() => Showing("Character")));
		return GameObject.Find("Character").GetComponent<CharacterMenu>();
	}

	[Fact]
	public void OptionsAreSavedAndOnTheFirstPlayTheChosenSchemePlays()
	{
		Boot();
		Click("MainMenu", "OptionBtn");
		var dialog = Object.FindObjectOfType<OptionDialog>();
		int quality = QualitySettings.GetQualityLevel();
		EconomyTests.Click(dialog, "Quality");
		EconomyTests.Click(dialog, "Parallax");
		Assert.NotEqual(quality, QualitySettings.GetQualityLevel());
		Assert.Equal(QualitySettings.GetQualityLevel(), (int)SecurePrefs.GetInt("graphic_settings", -1));
		Assert.Equal(0, (int)SecurePrefs.GetInt("parallax_settings", -1));
		EconomyTests.Click(dialog, "CloseBtn");
		Assert.True(dialog == null && Showing("MainMenu"));

		Click("MainMenu", "PlayBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("OptionDialog")));
		Click("OptionDialog", "Button");
		Assert.Equal(ControlScheme.VBUTTON_CONTROL, ControlScheme.GetControlString());
		Click("OptionDialog", "CloseBtn");
		Assert.True(PlayerLoop.RunUntil(() => GameController.Instance is EndlessMode g && g.state == GameController.GameState.Run));
		Assert.NotNull(UIController.Instance.GetComponentInChildren<VButtonControlGUI>());
		Assert.Null(UIController.Instance.GetComponentInChildren<JoyPad>());
	}

	[Fact]
	public void CharacterIsRefusedWithoutGemsThenBoughtWithItsSkinAndSelected()
	{
		var menu = ToCharacters();
		Click("Character", "NextBtn");
		Click("Character", "BuyBtn");
		var refusal = UIController.Instance.GetComponentInChildren<ConfirmationDialog>();
		Assert.Equal(Localization.Get("general.label.NotEnoughGem"), refusal.title.text);
		refusal.No();
		var archer = CharacterManager.GetCharacter(1);
		Assert.False(archer.boughtStatus);
		Store.AddGem(archer.price);
		Click("Character", "BuyBtn");
		Assert.True(archer.boughtStatus && Store.gem == 0);
		Click("Character", "NextSkinBtn");
		var overlord = CharacterManager.GetSkin(11);
		Assert.Equal(overlord.name, menu.skinName.text);
		Assert.False(menu.selectBtn.activeSelf);
		Store.AddGem(overlord.GetPromoPrice());
		Click("Character", "BuySkinBtn");
		Click("Character", "SelectBtn");
		Assert.Equal(1, PlayerDataManager.Instance.selectedChar);
		Assert.Equal(11, PlayerDataManager.Instance.selectedSkin);
		Click("Character", "BackBtn");
		Assert.True(PlayerLoop.RunUntil(() => Showing("MenuHub")));
	}

	[Fact]
	public void TrialFromTheCharacterMenuPlaysTheHeroShownAndComesBack()
	{
		SecurePrefs.SetInt("had_chosen_control", 1);
		ToCharacters();
		Click("Character", "NextBtn");
		Click("Character", "TrialBtn");
		Assert.True(PlayerLoop.RunUntil(() => GameController.Instance is DummyGame g && g.state == GameController.GameState.Run));
		var hero = GameController.Instance.player.GetComponent<PlayerBehavior>();
		Assert.Equal(1, hero.pcData.id);
		Assert.False(CharacterManager.GetCharacter(1).boughtStatus);
		hero.target.Hurt(1000f, hero.transform.position);
		Assert.True(PlayerLoop.RunUntil(() => Showing("Character")));
	}

	[Fact]
	public void RelicChosenForTheHeroFromTheCharacterMenuIsWorn()
	{
		var menu = ToCharacters();
		var slot = RelicManager.GetRelic(6).Add(2);
		Click("Character", "RelicBtn");
		var dialog = Object.FindObjectOfType<RelicSelectDialog>();
		Assert.True(PlayerLoop.RunUntil(() => dialog.grid.transform.childCount == 1, 10));
		EconomyTests.Click(dialog.grid, slot.inventoryId.ToString("00000"));
		Assert.Equal(RelicManager.GetRelic(slot).name, dialog.relicName.text);
		EconomyTests.Click(dialog, "ConfirmBtn");
		Assert.Equal(slot.inventoryId, RelicManager.GetEquipped(0).inventoryId);
		Assert.True(dialog == null && Showing("Character"));
	}
}
