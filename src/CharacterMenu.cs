// The character menu: the roster one hero at a time with that hero's skins; buys, selects or tries the hero and skin shown,
// and opens the relic the hero wears.
using System.Collections;
using UnityEngine;

public class CharacterMenu : BaseMenu
{
	public CharacterPanel characterPanel;
	public GameObject buyBtn;
	public UILabel price;
	public GameObject selectBtn;
	public GameObject relicBtn;
	public UILabel skinName;
	public GameObject buySkinBtn;
	public UILabel skinPrice;
	public GameObject relicSelectDialog;
	public string trialScene;

	PlayerCharacter[] roster;
	PlayerSkin[] skins;
	int charIndex;
	int skinIndex;

	PlayerCharacter activeChar { get { return roster[charIndex]; } }
	PlayerSkin activeSkin { get { return skins[skinIndex]; } }

	// Opens on the selected hero wearing the selected skin.
	protected override IEnumerator LoadMenu()
	{
		TopPanel.title = Localization.Get("general.title.Character");
		roster = CharacterManager.GetAllCharacters();
		int selected = CharacterManager.selectedCharacter.id;
		ShowCharacter(Mathf.Max(System.Array.FindIndex(roster, pc => pc.id == selected), 0), CharacterManager.selectedSkin.id);
		yield return StartCoroutine(base.LoadMenu());
	}

	// The hub opens with an empty back stack, so its back goes to the main menu whether Character was reached from the hub or
	// after a trial.
	public override void RespondToBackButton()
	{
		ApplicationController.Instance.GoToMenu("MenuHub");
		UIController.Instance.ClearStates();
	}

	void ShowCharacter(int index, int skinId)
	{
		charIndex = index;
		skins = CharacterManager.GetAllSkin(activeChar.id);
		skinIndex = Mathf.Max(System.Array.FindIndex(skins, s => s.id == skinId), 0);
		UpdateView();
	}

	void UpdateView()
	{
		characterPanel.SetData(activeChar);
		price.text = activeChar.GetPromoPrice().ToString("#,0");
		skinName.text = activeSkin.name;
		skinPrice.text = activeSkin.GetPromoPrice().ToString("#,0");
		NGUITools.SetActive(buyBtn, !activeChar.boughtStatus);
		NGUITools.SetActive(relicBtn, activeChar.boughtStatus);
		NGUITools.SetActive(buySkinBtn, activeChar.boughtStatus && !activeSkin.boughtStatus);
		NGUITools.SetActive(selectBtn, activeChar.boughtStatus && activeSkin.boughtStatus);
	}

	public void NextCharacter()
	{
		ShowCharacter((charIndex + 1) % roster.Length, -1);
	}

	public void NextSkin()
	{
		skinIndex = (skinIndex + 1) % skins.Length;
		UpdateView();
	}

	public void Buy()
	{
		CharacterManager.BuyCharacter(activeChar, UpdateView);
	}

	public void BuySkin()
	{
		CharacterManager.BuySkin(activeSkin, UpdateView);
	}

	public void Select()
	{
		CharacterManager.SelectCharacter(activeChar);
		CharacterManager.SelectSkin(activeSkin);
	}

	public void Trial()
	{
		CharacterManager.trialCharacter = activeChar;
		CharacterManager.trialSkin = activeSkin;
		ApplicationController.Instance.StartGame(trialScene);
	}

	public void ViewRelic()
	{
		UIController.Instance.Show(relicSelectDialog, activeChar);
	}
}
