/*
 * Lets the player choose which bought character a given relic inventory slot goes to, or clear
 * that choice, and saves it on confirm. Enter reads the slot from its first argument and fills the
 * relic preview. LoadMenu starts a coroutine that waits a frame, fetches all characters and builds
 * or refreshes one toggle per bought character, tracked both by character id and by toggle. The
 * relic's current owner, if any, is then preselected. selectedChar is the pending choice:
 * SelectCharacter and Unequip set it, and ConfirmEquip writes it through RelicManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RelicEquipDialog : BaseMenu
{
	public UIGrid grid;
	public GameObject template;
	public float iconScale;

	public UI2DSprite charIcon;
	public GameObject cancelBtn;

	public UI2DSprite toEquipIcon;
	public float toEquipScale;
	public DiscreteBar stars;
	public UILabel charName;
	public UILabel charDesc;
	public UISprite charSkillIcon;

	private Transform gridTransform;
	/// <summary>
	/// Buttons persist across openings and are reused by id, so each character gets at most one
	/// button.
	/// </summary>
	private Dictionary<int, UIToggle> btnMap;
	private Dictionary<UIToggle, PlayerCharacter> charMap;
	private RelicInventorySlot slotToEquip;
	private RelicData relicToEquip;
	private PlayerCharacter selectedChar;

	private void Awake()
	{
		gridTransform = grid.transform;
		btnMap = new Dictionary<int, UIToggle>();
		charMap = new Dictionary<UIToggle, PlayerCharacter>();
	}

	protected override IEnumerator LoadMenu()
	{
		UpdateCharacterPanel();
		yield return StartCoroutine(base.LoadMenu());
	}

	public override void Enter(System.Action callback = null, params object[] o)
	{
		// o[0] must be a RelicInventorySlot; an empty argument array or another type throws here.
		slotToEquip = (RelicInventorySlot) o[0];
		relicToEquip = RelicManager.GetRelic(slotToEquip);

		toEquipIcon.sprite2D = relicToEquip.icon;
		toEquipIcon.MakePixelPerfect();
		toEquipIcon.cachedTransform.localScale = new Vector3(toEquipScale, toEquipScale, 1);
		stars.value = slotToEquip.star;

		Enter(callback);
	}

	private void CreateCharacterButton(PlayerCharacter pc)
	{
		UIToggle toggle;
		Transform charTransform;

		// Reuse path: a button spawned on an earlier refresh only has its visuals below rewritten,
		// so reopening the dialog spawns no duplicates.
		if(btnMap.ContainsKey(pc.id))
		{
			toggle = btnMap[pc.id];
			charTransform = toggle.transform;
		}
		else
		{
			var toggleObj = template.Spawn(gridTransform.position);
			toggle = toggleObj.GetComponent<UIToggle>();
			charTransform = toggle.transform;

			charTransform.parent = gridTransform;
			charTransform.localScale = new Vector3(1f, 1f, 1f);
			// The id is zero-padded to five digits, e.g. id 42 gives the name "00042".
			toggle.name = pc.id.ToString("00000");

			btnMap.Add(pc.id, toggle);
			charMap.Add(toggle, pc);
		}

		// Activated on both paths, so a reused button that was hidden is shown again.
		NGUITools.SetActive(toggle.gameObject, true);

		grid.Reposition();

		var icon = charTransform.Find("Icon").GetComponent<UI2DSprite>();
		icon.sprite2D = pc.wideIcon;

		var checkmark = charTransform.Find("Checkmark").GetComponent<UI2DSprite>();
		checkmark.sprite2D = pc.wideIcon;

		var relicSlot = charTransform.Find("RelicSlot");
		var slot = RelicManager.GetEquipped(pc);

		var relicIcon = relicSlot.Find("Icon").GetComponent<UI2DSprite>();
		// A character with no relic equipped gets an empty relic icon and zero stars.
		relicIcon.sprite2D = slot == null ? null : RelicManager.GetRelic(slot).icon;
		relicIcon.MakePixelPerfect();
		relicIcon.cachedTransform.localScale = new Vector3(iconScale, iconScale, 1);
		relicSlot.Find("Stars").GetComponent<DiscreteBar>().value = slot == null ? 0 : slot.star;
	}

	private IEnumerator UpdateCharacterPanelCo()
	{
		yield return null;
		yield return CharacterManager.GetAllCharactersAsync();
		// asyncResult is read right after the async fetch finishes and must hold a PlayerCharacter
		// array.
		var characters = (PlayerCharacter[])CharacterManager.asyncResult;
		foreach(var pc in characters)
		{
			// Only bought characters get a button, and buttons from earlier openings are not
			// hidden here.
			if(pc.boughtStatus)
			{
				CreateCharacterButton(pc);
			}
		}

		// This coroutine reads slotToEquip, so Enter must have set it before the coroutine gets
		// past its first yields.
		if(RelicManager.IsEquipped(slotToEquip))
		{
			var equipper = RelicManager.GetEquipper(slotToEquip);
			// The lookup throws if the current equipper has no button, for example if it is not a
			// bought character.
			SelectCharacter(btnMap[equipper.id]);
			// Re-centring is scheduled 0.1 seconds later rather than done at once.
			CoroutineHelper.DoAfter(this, 0.1f, btnMap[equipper.id].GetComponent<UICenterOnClick>().ReCenter);
		}
		else
		{
			UpdateInfoPanel();
		}
	}

	private void UpdateCharacterPanel()
	{
		StartCoroutine(UpdateCharacterPanelCo());
	}

	private IEnumerator UpdateInfoPanelCo()
	{
		yield return null;

		// With no selection the info panel is blanked and the cancel button is hidden.
		if(selectedChar == null)
		{
			charIcon.sprite2D = null;
			charName.text = string.Empty;
			charDesc.text = string.Empty;
			charSkillIcon.spriteName = string.Empty;
			NGUITools.SetActive(cancelBtn, false);
		}
		else
		{
			charIcon.sprite2D = selectedChar.icon;
			charName.text = selectedChar.name;
			// Description and skill icon both come from upgrade index 2 of the selected character.
			charDesc.text = selectedChar.upgrade.GetBonusDescription(2);
			charSkillIcon.spriteName = selectedChar.upgrade.GetUpgradeIcon(2);
			charSkillIcon.MakePixelPerfect();
			NGUITools.SetActive(cancelBtn, true);
		}
	}

	private void UpdateInfoPanel()
	{
		StartCoroutine(UpdateInfoPanelCo());
	}

	public void SelectCharacter(UIToggle sender)
	{
		foreach(var toggle in btnMap.Values)
		{
			// Exactly one toggle ends up on: the sender. Every other toggle is switched off by
			// hand.
			toggle.value = (toggle == sender);
		}

		// TryGetValue sets selectedChar to null for a toggle not in charMap, so an unknown sender
		// acts like clearing the choice.
		charMap.TryGetValue(sender, out selectedChar);
		UpdateInfoPanel();
	}

	public void Unequip()
	{
		foreach(var toggle in btnMap.Values)
		{
			toggle.value = false;
		}

		// Only the pending choice is cleared; nothing is saved until ConfirmEquip.
		selectedChar = null;
		UpdateInfoPanel();
	}

	public void ConfirmEquip()
	{
		// Confirming with no character chosen unequips the relic from whoever holds it.
		if(selectedChar == null)
		{
			RelicManager.Unequip(slotToEquip);
		}
		else
		{
			RelicManager.Equip(slotToEquip, selectedChar.id);
		}

		Close();
	}
}
