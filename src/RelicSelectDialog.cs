/*
 * Lets the player choose which relic slot a given character equips, or clear it, and saves the
 * choice on confirm. Enter takes the character from its first argument. LoadMenu starts a
 * coroutine that waits a frame and builds or refreshes one toggle for every relic slot the player
 * owns, tracked both by inventory id and by toggle. The character's current relic, if any, is then
 * preselected. selectedSlot is the pending choice: Select and Unequip set it, and ConfirmEquip
 * writes it through RelicManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RelicSelectDialog : BaseMenu
{
	public UIGrid grid;
	public GameObject template;
	public float iconScale;

	public UI2DSprite charIcon;
	public GameObject cancelBtn;

	public UI2DSprite toEquipIcon;
	public float toEquipScale;
	public DiscreteBar stars;
	public UILabel relicName;
	public UILabel relicDesc;

	private Transform gridTransform;
	private Dictionary<int, UIToggle> btnMap;
	private Dictionary<UIToggle, RelicInventorySlot> slotMap;
	private PlayerCharacter equipper;
	private RelicInventorySlot selectedSlot;

	private void Awake()
	{
		gridTransform = grid.transform;
		btnMap = new Dictionary<int, UIToggle>();
		slotMap = new Dictionary<UIToggle, RelicInventorySlot>();
	}

	protected override IEnumerator LoadMenu()
	{
		UpdateRelicPanel();
		yield return StartCoroutine(base.LoadMenu());
	}

	public override void Enter(System.Action callback = null, params object[] o)
	{
		// o[0] must be a PlayerCharacter; an empty argument array or another type throws here.
		equipper = (PlayerCharacter) o[0];
		charIcon.sprite2D = equipper.icon;
		Enter(callback);
	}

	private void CreateSelectButton(RelicInventorySlot slot)
	{
		UIToggle relicSelect;
		Transform relicTransform;

		// Buttons are keyed by inventory id and reused across openings, so each slot gets at most
		// one.
		if(btnMap.ContainsKey(slot.inventoryId))
		{
			relicSelect = btnMap[slot.inventoryId];
			relicTransform = relicSelect.transform;
		}
		else
		{
			var relicObj = template.Spawn(gridTransform.position);
			relicSelect = relicObj.GetComponent<UIToggle>();
			relicTransform = relicSelect.transform;

			relicTransform.parent = gridTransform;
			relicTransform.localScale = new Vector3(1f, 1f, 1f);
			// The inventory id is zero-padded to five digits, e.g. id 7 gives the name "00007".
			relicSelect.name = slot.inventoryId.ToString("00000");

			btnMap.Add(slot.inventoryId, relicSelect);
			slotMap.Add(relicSelect, slot);
		}

		NGUITools.SetActive(relicSelect.gameObject, true);

		grid.Reposition();

		var relic = RelicManager.GetRelic(slot);

		// An equipped relic shows its equipper's icon, even when that is this dialog's own
		// character. The else branch hides EquipInfo so a reused button keeps no stale owner.
		if(RelicManager.IsEquipped(slot))
		{
			var equipInfo = relicTransform.Find("EquipInfo");
			NGUITools.SetActive(equipInfo.gameObject, true);
			equipInfo.GetComponentInChildren<UI2DSprite>().sprite2D = RelicManager.GetEquipper(slot).icon;
		}
		else
		{
			NGUITools.SetActive(relicTransform.Find("EquipInfo").gameObject, false);
		}

		// The float cast makes the fill fractional, e.g. xp 30 against a requirement of 120 gives
		// 0.25.
		relicTransform.Find("ExpBar").GetComponent<UISlider>().value = (float) slot.xp / RelicManager.GetReqXp(slot);
		relicTransform.Find("Stars").GetComponent<DiscreteBar>().value = slot.star;
		var relicIcon = relicTransform.Find("Icon").GetComponent<UI2DSprite>();
		relicIcon.sprite2D = relic.icon;
		relicIcon.MakePixelPerfect();
		relicIcon.cachedTransform.localScale = new Vector3(iconScale, iconScale, 1);
	}

	private IEnumerator UpdateRelicPanelCo()
	{
		yield return null;
		// Every owned slot gets a button, whether or not it is equipped elsewhere.
		foreach(var slot in PlayerDataManager.Instance.GetAllRelicSlot())
		{
			CreateSelectButton(slot);
		}

		var equippedSlot = RelicManager.GetEquipped(equipper);
		if(equippedSlot != null)
		{
			// The character's current relic is preselected; the lookup throws if that slot has no
			// button.
			Select(btnMap[equippedSlot.inventoryId]);
			CoroutineHelper.DoAfter(this, 0.1f, btnMap[equippedSlot.inventoryId].GetComponent<UICenterOnClick>().ReCenter);
		}
		else
		{
			UpdateInfoPanel();
		}
	}

	private void UpdateRelicPanel()
	{
		StartCoroutine(UpdateRelicPanelCo());
	}

	private IEnumerator UpdateInfoPanelCo()
	{
		yield return null;

		// With no selection the preview, stars and texts are blanked and the cancel button is
		// hidden.
		if(selectedSlot == null)
		{
			toEquipIcon.sprite2D = null;
			stars.value = 0;
			relicName.text = string.Empty;
			relicDesc.text = string.Empty;
			NGUITools.SetActive(cancelBtn, false);
		}
		else
		{
			var relic = RelicManager.GetRelic(selectedSlot);

			toEquipIcon.sprite2D = RelicManager.GetRelic(selectedSlot).icon;
			toEquipIcon.MakePixelPerfect();
			toEquipIcon.cachedTransform.localScale = new Vector3(toEquipScale, toEquipScale, 1);
			stars.value = selectedSlot.star;
			relicName.text = relic.name;
			// The description text depends on the slot's star level.
			relicDesc.text = relic.GetDescription(selectedSlot.star);
			NGUITools.SetActive(cancelBtn, true);
		}
	}

	private void UpdateInfoPanel()
	{
		StartCoroutine(UpdateInfoPanelCo());
	}

	public void Select(UIToggle sender)
	{
		foreach(var toggle in btnMap.Values)
		{
			toggle.value = (toggle == sender);
		}

		// TryGetValue sets selectedSlot to null for an unknown toggle, which acts like clearing.
		slotMap.TryGetValue(sender, out selectedSlot);
		UpdateInfoPanel();
	}

	public void Unequip()
	{
		foreach(var toggle in btnMap.Values)
		{
			toggle.value = false;
		}

		selectedSlot = null;
		UpdateInfoPanel();
	}

	public void ConfirmEquip()
	{
		// With no relic chosen, confirming clears whatever this character has equipped.
		if(selectedSlot == null)
		{
			RelicManager.Unequip(-1, equipper.id);
		}
		else
		{
			RelicManager.Equip(selectedSlot, equipper.id);
		}

		Close();
	}
}
