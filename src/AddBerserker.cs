/*
 * Equipping adds a new Berserker component to the user's GameObject and hands it this item's
 * berserk mode, threshold, step size, per-step stat bonus, bonus function and priority.
 */
using UnityEngine;

public class AddBerserker : IItemFunctionEquip {
	public Berserker.BerserkMode mode;
	public float threshold;
	public float step;
	public CharacterStat bonusPerStep;
	public StatModifier.Func bonusType;
	public int priority;

	#region IItemFunctionEquip implementation
	public void OnEquip(DefaultBehavior user)
	{
		// AddComponent does not reuse an existing Berserker, so each equip call adds another one.
		Berserker berserker = user.gameObject.AddComponent<Berserker> ();
		berserker.mode = mode;
		berserker.threshold = threshold;
		berserker.step = step;
		berserker.bonusPerStep = bonusPerStep;
		berserker.bonusType = bonusType;
		berserker.priority = priority;
	}
	#endregion
}
