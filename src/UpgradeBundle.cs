// The upgrade asset of a character (loaded by name): per slot the value at each
// level, an NGUI icon, and a bonus equipped on the character from bonusLevel on.
using System;
using UnityEngine;

public class UpgradeBundle : FullInspector.BaseScriptableObject
{
	[Serializable]
	public class Slot
	{
		public float[] values;
		public string icon;
		public string bonusDescription;
		public int bonusLevel;
		public IItemFunctionEquip bonus;
	}

	public Slot[] slots;

	// Levels past the last value keep the last value.
	public float GetUpgrade(int slot, int level)
	{
		float[] values = slots[slot].values;
		return values[Mathf.Clamp(level, 0, values.Length - 1)];
	}

	public void ApplyBonus(int slot, int level, PlayerBehavior pb)
	{
		Slot s = slots[slot];
		if (s.bonus != null && level >= s.bonusLevel) s.bonus.OnEquip(pb);
	}
}
