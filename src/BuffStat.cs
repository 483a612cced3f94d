/*
 * Equipping adds every listed modifier to the user's stats, and unequipping removes the same
 * instances. The list must therefore not change between the two calls, or some added modifiers
 * would stay behind.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffStat : IItemFunctionEquip, IItemFunctionUnequip, IEquippable {
    public List<StatModifier> buffs;
	#region IItemFunctionEquip implementation
	public void OnEquip (DefaultBehavior user)
	{
        foreach (var buff in buffs)
        {
            user.stat.AddModifier(buff);
        }
	}
    #endregion

    #region IItemFunctionUnequip implementation

    public void OnUnequip(DefaultBehavior user)
    {
        foreach (var buff in buffs)
        {
            user.stat.RemoveModifier(buff);
        }
    }

    #endregion
}
