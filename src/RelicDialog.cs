/*
 * Shows the player's relic inventory as a grid of toggle buttons, and has two modes that share the
 * selected slot. In Normal mode one relic is selected and its details are shown, with equip and
 * discard actions. In Fuse mode the selected relic is the base, and further taps pick up to
 * maxMaterial other relics as materials, with an experience preview and a price. UpdateIconPanel
 * and UpdateInfoPanel run as coroutines spread over frames, and every mode change or data change
 * starts both. Fusing hands off to RelicManager, whose callback runs the orb animation on timers
 * and then returns the dialog to Normal mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RelicDialog : BaseMenu {
	public UIGrid grid;
	public GameObject template;
	public float iconScale;
	
	public GameObject buyBtn;
	
	public Transform relicDetail;
	public UI2DSprite relicIcon;
	public float relicIconScale;
	public DiscreteBar relicStar;
	public UILabel relicName;
	public UILabel relicDesc;
	public UISlider relicExp;
	public UILabel relicExpLabel;
	public UI2DSprite equipIcon;
	public GameObject discardBtn;
	public GameObject fuseBtn;
	
	public Transform fuseMenu;
	public UISlider expBar;
	public UILabel expLabel;
	public UISlider expIncreaseBar;
	public UILabel expIncreaseLabel;
	public UIGrid materialGrid;
	public GameObject materialTemplate;
	public float materialScale;
	public int maxMaterial;
	public UI2DSprite baseIcon;
	public float baseScale;
	public DiscreteBar baseStar;
	public UILabel fusePrice;
	
	public GameObject fuseEffect;
	public GameObject orbTemplate;
	public AudioClip fuseSound;
	public AudioClip orbSound;
	public AudioClip orbFuseSound;
	public AudioClip resultSound;
	public float orbInterval;
	public float orbDelay;
	public float orbDuration;
	public float flashDelay;
	public float fuseDuration;
	
	public GameObject relicEquipDialog;
	
	public GameObject loading;
	
	Transform gridTransform;
	/// <summary>
	/// Grid buttons keyed by inventory id; slotMap maps each button back to its slot.
	/// </summary>
	Dictionary<int, UIToggle> btnMap;
	Dictionary<UIToggle, RelicInventorySlot> slotMap;
	/// <summary>
	/// Slots picked as fuse materials, in the order they were picked.
	/// </summary>
	List<RelicInventorySlot> materials;
	/// <summary>
	/// Material icon objects in the fuse menu, keyed by slot.
	/// </summary>
	Dictionary<RelicInventorySlot, GameObject> materialMap;
	
	RelicInventorySlot selectedSlot;
	
	DialogMode currentMode;
	
	void Awake () {
		gridTransform = grid.transform;
		btnMap = new Dictionary<int,UIToggle>();
		slotMap = new Dictionary<UIToggle, RelicInventorySlot>();
		materials = new List<RelicInventorySlot>();
		materialMap = new Dictionary<RelicInventorySlot, GameObject>();
	}
	
	protected override IEnumerator LoadMenu () {
		// Each opening starts with nothing selected and in Normal mode, before the base menu
		// loads.
		selectedSlot = null;
		ChangeToNormalMode();
		
		yield return StartCoroutine(base.LoadMenu());
	}
	
	protected override void OnDisable () {
		base.OnDisable();
		// Buttons go back to the pool and both maps are emptied, so the next opening spawns the
		// grid again from scratch.
		foreach (UIToggle btn in btnMap.Values) {
			btn.gameObject.Recycle();
		}
		btnMap.Clear();
		slotMap.Clear();
	}
	
	public override void RespondToBackButton () {
		switch (currentMode) {
		case DialogMode.Normal:
			ApplicationController.Instance.GoToMenu("MenuHub");
			break;
			
		case DialogMode.Fuse:
			// In Fuse mode, back leaves only the fuse selection and stays in this dialog.
			ChangeToNormalMode();
			break;
		}
	}
	
	void CreateSelectButton (RelicInventorySlot slot) {
		UIToggle btn;
		Transform t;
		
		// One button per inventory id, so calling this again for a known slot only refreshes that
		// button's visuals.
		if (btnMap.ContainsKey(slot.inventoryId)) {
			btn = btnMap[slot.inventoryId];
			t = btn.transform;
		}
		else {
			btn = template.Spawn(gridTransform.position).GetComponent<UIToggle>();
			t = btn.transform;
			t.parent = gridTransform;
			t.localScale = new Vector3(1, 1, 1);
			btn.name = slot.inventoryId.ToString("00000");
			
			btnMap.Add(slot.inventoryId, btn);
			slotMap.Add(btn, slot);
		}
		
		NGUITools.SetActive(btn.gameObject, true);
		
		grid.Reposition();
		
		RelicData relic = RelicManager.GetRelic(slot);
		
		if (RelicManager.IsEquipped(slot)) {
			Transform equipInfo = t.Find("EquipInfo");
			NGUITools.SetActive(equipInfo.gameObject, true);
			equipInfo.GetComponentInChildren<UI2DSprite>().sprite2D = RelicManager.GetEquipper(slot).icon;			
		}
		else {
			NGUITools.SetActive(t.Find("EquipInfo").gameObject, false);
		}
		
		// The bar shows progress toward the next star, e.g. 30 xp of 120 required gives 0.25.
		t.Find("ExpBar").GetComponent<UISlider>().value = (float)slot.xp / (float)RelicManager.GetReqXp(slot);
		t.Find("Stars").GetComponent<DiscreteBar>().value = slot.star;
		
		UI2DSprite icon = t.Find("Icon").GetComponent<UI2DSprite>();
		icon.sprite2D = relic.icon;
		icon.MakePixelPerfect();
		icon.cachedTransform.localScale = new Vector3(iconScale, iconScale, 1);
	}
	
	IEnumerator UpdateIconPanelCo () {
		switch (currentMode) {
		case DialogMode.Normal:
			// All toggles are cleared first; the existence check further down relies on these
			// cleared values.
			foreach (var btn in btnMap.Values) {
				btn.value = false;
			}
			
			yield return null;
			// One button is created or refreshed per frame, which spreads a large inventory over
			// several frames.
			foreach (RelicInventorySlot slot in PlayerDataManager.Instance.GetAllRelicSlot()) {
				CreateSelectButton(slot);
				yield return null;
			}
			
			foreach (var btn in btnMap.Values) {
				// A button whose inventory id no longer resolves to a slot, such as a discarded
				// relic, is deactivated unless its toggle has since been turned on.
				if (PlayerDataManager.Instance.GetRelicSlot(slotMap[btn].inventoryId) == null) {
					NGUITools.SetActive(btn.gameObject, btn == null? false : btn.value);
				}
			}
			
			yield return null;
			break;
			
		case DialogMode.Fuse:
			foreach (var btn in btnMap.Values) {
				// In Fuse mode no buttons are rebuilt; each toggle only mirrors whether its slot
				// is a chosen material.
				btn.value = materials.Contains(slotMap[btn]);
			}
			break;
		}
		
	}
	
	void UpdateIconPanel () {
		StartCoroutine(UpdateIconPanelCo());
	}
	
	void CreateMaterialIcon (RelicInventorySlot slot) {
		GameObject btn;
		Transform t;
		
		// An entry whose icon is gone is spawned again.
		if (materialMap.ContainsKey(slot) && materialMap[slot] != null) {
			btn = materialMap[slot];
			t = btn.transform;
		}
		else {
			// The indexer below overwrites any stale entry left with a destroyed icon, where Add
			// would throw on the existing key.
			btn = materialTemplate.Spawn(materialGrid.transform.position);
			t = btn.transform;
			t.parent = materialGrid.transform;
			t.localScale = new Vector3(1, 1, 1);
			btn.name = slot.inventoryId.ToString("00000");
			
			materialMap[slot] = btn;
		}
		
		NGUITools.SetActive(btn, true);
		
		t.Find("ExpBar").GetComponent<UISlider>().value = (float)slot.xp / (float)RelicManager.GetReqXp(slot);
		t.Find("Stars").GetComponent<DiscreteBar>().value = slot.star;
		
		UI2DSprite icon = t.Find("Icon").GetComponent<UI2DSprite>();
		icon.sprite2D = RelicManager.GetRelic(slot).icon;
		icon.MakePixelPerfect();
		icon.cachedTransform.localScale = new Vector3(materialScale, materialScale, 1);
	}
	
	void ClearRelicDetail () {
		relicIcon.sprite2D = null;
		relicStar.value = 0;
		relicName.text = string.Empty;
		relicDesc.text = string.Empty;
		NGUITools.SetActive(relicExp.gameObject, false);
		equipIcon.sprite2D = null;
		NGUITools.SetActive(discardBtn, false);
		NGUITools.SetActive(fuseBtn, false);
	}
	
	IEnumerator UpdateInfoPanelCo () {
		
		// The loading indicator is shown and one frame passes so that it appears before the panels
		// are rebuilt.
		NGUITools.SetActive(loading, true);
		
		yield return null;
		RelicData relic;

		
		// Update detail panel
		NGUITools.SetActive(relicDetail.gameObject, currentMode == DialogMode.Normal);
		NGUITools.SetActive(fuseMenu.gameObject, currentMode == DialogMode.Fuse);
		
		relic = RelicManager.GetRelic(selectedSlot);
		
		switch (currentMode) {
		case DialogMode.Normal:
			// Returning to Normal mode drops any fuse selection and sends its icons back to the
			// pool.
			materials.Clear();
			foreach (GameObject btn in materialMap.Values) {
				if (btn != null) {
					btn.Recycle();
				}
			}
			materialMap.Clear();
			
			if (selectedSlot == null) {
				ClearRelicDetail();
			}
			else {
				relicIcon.sprite2D = relic.icon;
				relicIcon.MakePixelPerfect();
				relicIcon.cachedTransform.localScale = new Vector3(relicIconScale, relicIconScale, 1);
				relicStar.value = selectedSlot.star;
				relicName.text = relic.name;
				relicDesc.text = relic.GetDescription(selectedSlot.star);
				// Five stars is the cap here: at that level the experience bar and the fuse button
				// are hidden.
				NGUITools.SetActive(relicExp.gameObject, selectedSlot.star < 5);
				relicExp.value = (float) selectedSlot.xp / (float)RelicManager.GetReqXp(selectedSlot);
				relicExpLabel.text = selectedSlot.xp.ToString("#,0") + "/" + RelicManager.GetReqXp(selectedSlot).ToString("#,0");
				PlayerCharacter equipper = RelicManager.GetEquipper(selectedSlot);
				equipIcon.sprite2D = (equipper != null)? equipper.icon : null;
				NGUITools.SetActive(discardBtn, true);
				NGUITools.SetActive(fuseBtn, selectedSlot.star < 5);
			}
			break;
			
		case DialogMode.Fuse:
			// Fuse mode reads selectedSlot with no null check, so it expects a relic to be
			// selected; fuseBtn is activated only when one is.
			ClearRelicDetail();
			
			expBar.value = (float)selectedSlot.xp / (float)RelicManager.GetReqXp(selectedSlot);
			expLabel.text = selectedSlot.xp.ToString("#,0") + "/" + RelicManager.GetReqXp(selectedSlot).ToString("#,0");
			
			// Icons for slots no longer among the materials are hidden, pooled and dropped from the
			// map; remaining ones are refreshed below.
			foreach (var kvp in new List<KeyValuePair<RelicInventorySlot, GameObject>>(materialMap)) {
				if (!materials.Contains(kvp.Key)) {
					NGUITools.SetActive(kvp.Value, false);
					kvp.Value.Recycle();
					materialMap.Remove(kvp.Key);
				}
			}
			
			int xp = 0;
			foreach (RelicInventorySlot slot in materials) {
				CreateMaterialIcon(slot);
				// Each material's xp is worked out against the base slot, and the sum feeds the
				// preview.
				xp += RelicManager.GetTotalXp(slot, selectedSlot);
			}
			// The preview bar shows current xp plus gained xp over the requirement, e.g. (40 + 30)
			// / 100 gives 0.7.
			expIncreaseBar.value = (float)(selectedSlot.xp + xp) / (float)RelicManager.GetReqXp(selectedSlot);
			// The label reads "+30" for a gain of 30 and stays empty when nothing is gained.
			expIncreaseLabel.text = (xp <= 0)? string.Empty : "+" + xp.ToString("#,0");
			
			materialGrid.Reposition();
			
			baseIcon.sprite2D = relic.icon;
			baseIcon.MakePixelPerfect();
			baseIcon.cachedTransform.localScale = new Vector3(baseScale, baseScale, 1);
			
			baseStar.value = selectedSlot.star;
			
			fusePrice.text = RelicManager.GetFusePrice(materials).ToString("#,0");
			
			break;
		}
		
		// The loading indicator is hidden only after the branch for the current mode has finished.
		NGUITools.SetActive(loading, false);
	}
	
	void UpdateInfoPanel () {
		StartCoroutine(UpdateInfoPanelCo());
	}
	
	public void Buy () {
		GameObject dialog = UIController.Instance.OpenShop(false, true);
		ObjectNotifier notifier = dialog.AddComponent<ObjectNotifier>();
		// When the shop object is destroyed the icon grid is rebuilt, so relics bought there show
		// up.
		notifier.onDestroyDelegate += UpdateIconPanel;
	}
	
	public void Select (UIToggle sender) {
		switch (currentMode) {
		case DialogMode.Normal:
			foreach (UIToggle btn in btnMap.Values) {
				// Single selection: only the tapped button stays on.
				btn.value = btn == sender;
			}
			
			// If the sender is unknown, TryGetValue leaves selectedSlot null and the detail panel
			// is cleared.
			slotMap.TryGetValue(sender, out selectedSlot);
			
			UpdateInfoPanel();
			
			break;
			
		case DialogMode.Fuse:
			// In Fuse mode a tap toggles the slot as a material; the base relic itself, and any
			// addition once maxMaterial are chosen, is refused and only the button states are restored.
			RelicInventorySlot slot = slotMap[sender];
			
			if (materials.Contains(slot)) {
			// If has been materials already
				materials.Remove(slot);
				
				// Update all button
				foreach (UIToggle btn in btnMap.Values) {
					btn.value = materials.Contains(slotMap[btn]);
				}
				
				UpdateInfoPanel();
			}
			else if (materials.Count < maxMaterial && slot != selectedSlot) {
			// If can be materials
				materials.Add(slot);
				
				// Update all button
				foreach (UIToggle btn in btnMap.Values) {
					btn.value = materials.Contains(slotMap[btn]);
				}
				
				UpdateInfoPanel();
			}
			else {
			// Can't add any more and must not be materials
				foreach (UIToggle btn in btnMap.Values) {
					btn.value = materials.Contains(slotMap[btn]);
				}
			}
			
			break;
		}
	}
	
	public void RemoveMaterial (GameObject sender) {
		RelicInventorySlot target = null;
		
		// Looks up the slot whose material icon was tapped by comparing values in materialMap.
		foreach (var kvp in materialMap) {
			if (kvp.Value == sender) {
				target = kvp.Key;
				break;
			}
		}
		
		if (target != null) {
			// Goes through Select with that slot's grid button, so removal follows the same
			// Fuse-mode path as tapping the button, which drops a slot that is already a material.
			Select(btnMap[target.inventoryId]);
		}
	}
	
	public void Equip () {
		if (selectedSlot != null) {
			GameObject dialog = UIController.Instance.Show(relicEquipDialog, selectedSlot);
			ObjectNotifier notifier = dialog.AddComponent<ObjectNotifier>();
			// Both panels are refreshed when the equip dialog closes, since the equip state
			// affects both the button badge and the detail icon.
			notifier.onDestroyDelegate = () => {
				UpdateInfoPanel();
				UpdateIconPanel();
			};
		}
	}
	
	void ConfirmDiscard () {
		// The selection is cleared before the refresh, so the icon pass hides the removed relic's
		// button and the info pass empties the details.
		RelicManager.Remove(selectedSlot);
		selectedSlot = null;
		
		UpdateIconPanel();
		UpdateInfoPanel();
	}
	
	public void Discard () {
		// ConfirmDiscard runs only if the player confirms; the message has "<value>" replaced by
		// the relic's name.
		UIController.Instance.ShowConfirmation(
			Localization.Get("dialog.message.AreYouSure"),
			Localization.Get("dialog.message.PermanentDiscard")
				.Replace("<value>", RelicManager.GetRelic(selectedSlot).name),
			ConfirmDiscard,
			null
			);
	}
	
	public void ChangeToNormalMode () {
		currentMode = DialogMode.Normal;
		UpdateIconPanel();
		UpdateInfoPanel();
	}
	
	public void ChangeToFuseMode () {
		currentMode = DialogMode.Fuse;
		// Expects selectedSlot to be set, because the Fuse branch of UpdateInfoPanelCo reads it
		// directly.
		UpdateIconPanel();
		UpdateInfoPanel();
	}
	
	IEnumerator ChangeMaterialToOrb () {
		yield return null;
		
		// Takes a snapshot of the material icons, so the animation is independent of later changes
		// to materialMap.
		List<GameObject> targetList = new List<GameObject>();
		
		foreach (GameObject materialIcon in materialMap.Values) {
			targetList.Add(materialIcon);
		}
		
		while (targetList.Count > 0) {
			// Orbs start one interval apart in random order; with 3 materials and an interval of
			// 0.2 s they appear at 0.2, 0.4 and 0.6 s.
			yield return new WaitForSeconds(orbInterval);
			
			int idx = Random.Range(0, targetList.Count);
			GameObject target = targetList[idx];
			targetList.RemoveAt(idx);
			
			GameObject go = orbTemplate.Spawn(target.transform.position);
			go.transform.parent = target.transform.parent;
			go.transform.localScale = Vector3.one;
			Vector3 pos = go.transform.localPosition;
			// The orb takes the material's position but keeps the template's z value.
			pos.z = orbTemplate.transform.localPosition.z;
			go.transform.localPosition = pos;
			
			NGUITools.SetActive(target, false);
			NGUITools.SetActive(go, true);
			
			TweenContainer tc = go.AddComponent<TweenContainer>();
			// Each orb waits orbDelay and then flies to the fuse effect over orbDuration.
			tc.MoveTo(fuseEffect.transform.position, orbDelay, orbDuration, DaikonForge.Tween.TweenEasingFunctions.EaseInCirc);
			
			if (orbSound)
				orbSound.PlayOneShot(true);
			
			if (orbFuseSound) {
				// The fuse sound plays when the orb starts moving, after orbDelay.
				CoroutineHelper.DoAfter(this, orbDelay, () => {
					orbFuseSound.PlayOneShot(true);
				});
			}
		}
	}
	
	void FuseCallback (RelicInventorySlot result) {
		// Input stays blocked from here until the fuseDuration timer returns the dialog to Normal
		// mode.
		UIController.Instance.BlockInput();
		
		NGUITools.SetActive(fuseEffect, true);
		
		StartCoroutine(ChangeMaterialToOrb());
		
		if (fuseSound)
			fuseSound.PlayOneShot(false);
		
		// Both timers start at the same moment; at flashDelay the fuse menu is redrawn from
		// selectedSlot's new xp and star, and the preview is cleared.
		CoroutineHelper.DoAfter(this, flashDelay, () => {
			expBar.value = (float)selectedSlot.xp / (float)RelicManager.GetReqXp(selectedSlot);
			expLabel.text = selectedSlot.xp.ToString("#,0") + "/" + RelicManager.GetReqXp(selectedSlot).ToString("#,0");
			
			expIncreaseBar.value = 0;
			expIncreaseLabel.text = string.Empty;
			
			baseStar.value = selectedSlot.star;
			
			if (resultSound)
				resultSound.PlayOneShot(false);
		});
		
		CoroutineHelper.DoAfter(this, fuseDuration, () => {
			NGUITools.SetActive(fuseEffect, false);
			
			// Returning to Normal mode clears the materials and recycles their icons through
			// UpdateInfoPanelCo.
			ChangeToNormalMode();
			
			UIController.Instance.UnblockInput();
		});
	}
	
	public void Fuse () {
		if (materials.Count > 0) {
			// Does nothing when no materials are chosen; RelicManager receives the materials as an
			// array.
			RelicManager.Fuse(selectedSlot, FuseCallback, materials.ToArray());
		}
	}
	
	/// <summary>
	/// The two modes that decide how Select, the back button and both panel updates behave.
	/// </summary>
	enum DialogMode {
		Normal,
		Fuse
	}
}
