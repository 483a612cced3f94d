/*
 * Equips a relic on the object's DefaultBehavior at Start, first fetching the player's equipped
 * relic when none is assigned and autoRetrieve is set, then forwards Update and FixedUpdate to it
 * while equipped and alive, and unequips it on destroy.
 */
using UnityEngine;

public class EquipRelic : MonoBehaviour {

	public BasicRelic relicToEquip;
	public bool autoRetrieve = true;
	public bool equipOnStart = true;
	private DefaultBehavior behavior;
	private bool isEquipped;

	void Awake() {
		behavior = GetComponent<DefaultBehavior>();
		if (behavior == null) {
			// Without a DefaultBehavior the component removes itself, as every other method uses
			// behavior.
			Destroy(this);
			return;
		}
	}

	void Start() {
		if (autoRetrieve && relicToEquip == null) {
			PlayerBehavior playerBehavior = behavior as PlayerBehavior;
			RelicInventorySlot equipped = RelicManager.GetEquipped(playerBehavior.pcData.id);
			if (equipped != null) {
				relicToEquip = RelicManager.GetRelic(equipped).GetRelic(equipped.star);
			}
		}

		if (equipOnStart) {
			Equip();
			// Refreshes health once the relic has been applied.
			behavior.target.UpdateHealth();
		}
	}

	void OnDestroy() {
		if (isEquipped) {
			Unequip();
		}
	}

	void Update() {
		if (isEquipped && !behavior.target.IsDead) {
			relicToEquip.OnUpdate(behavior);
		}
	}

	void FixedUpdate() {
		if (isEquipped && !behavior.target.IsDead) {
			relicToEquip.OnFixedUpdate(behavior);
		}
	}

	public void Equip() {
		// With no relic, Equip does nothing and isEquipped stays false, so the update calls and
		// OnDestroy skip it as well.
		if (relicToEquip != null) {
			relicToEquip.OnEquip(behavior);
			isEquipped = true;
		}
	}

	public void Unequip() {
		relicToEquip.OnUnequip(behavior);
		isEquipped = false;
	}
}
