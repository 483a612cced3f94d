using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

// Base stats and the modifiers on them; modified holds the stats with every modifier applied and
// is rebuilt after a change (SetDirty after writing a base stat directly).
[Serializable]
public class CharacterStat {
	public float speed, jumpPower, health, damage, cd, force, regeneration, dodge, resistance, critChance, critDamage;

	// The field of each StatModifier.Stat, found by name.
	static readonly FieldInfo[] fields = Enum.GetNames(typeof(StatModifier.Stat))
		.Select(n => typeof(CharacterStat).GetField(n, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance)).ToArray();

	[NonSerialized] List<StatModifier> modifiers;
	[NonSerialized] CharacterStat _modified;

	public CharacterStat modified {
		get {
			if (_modified == null) {
				_modified = (CharacterStat)MemberwiseClone();
				_modified.modifiers = null;
				if (modifiers != null)
					foreach (var m in modifiers.OrderBy(m => m.priority)) {
						var f = fields[(int)m.stat];
						f.SetValue(_modified, m.Apply((float)f.GetValue(_modified)));
					}
			}
			return _modified;
		}
	}

	public void AddModifier(StatModifier modifier) {
		if (modifiers == null) modifiers = new List<StatModifier>();
		modifiers.Add(modifier);
		_modified = null;
	}

	// Removes one modifier equal to the given one; removing one that is not there does nothing.
	public void RemoveModifier(StatModifier modifier) {
		if (modifiers != null && modifiers.Remove(modifier)) _modified = null;
	}

	public void ResetModifier() {
		modifiers = null;
		_modified = null;
	}

	public void SetDirty() {
		_modified = null;
	}
}
