/*
 * Applies one list of stat modifiers during the day and the other at night to every user currently
 * holding this item. Equipping records the user, applies the set for the current phase to all
 * tracked users and registers both apply methods with the global day-time controller. Each later
 * phase change then swaps the sets. Unequipping unregisters those listeners, strips both sets from
 * that user and drops the user from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffOnSpecificTime : IItemFunctionEquip, IItemFunctionUnequip, IEquippable {
    public List<StatModifier> dayModifier;
    public List<StatModifier> nightModifier;

    /// <summary>
    /// All users share this instance's list, so each phase change updates every one of them.
    /// </summary>
    private List<DefaultBehavior> users = new List<DefaultBehavior>();

    #region IItemFunctionEquip implementation
    public void OnEquip (DefaultBehavior user)
    {
        users.Add(user);

        // The current phase is applied at once rather than waiting for the next change. The time
        // argument is never read, so 0 is passed.
        if (DayTimeController.Instance.State == DayTimeController.DayState.Day)
            ApplyDayModifier(0);
        else
            ApplyNightModifier(0);

        DayTimeController.Instance.AddListener(ApplyNightModifier, ApplyDayModifier);
    }

    private void ApplyDayModifier(float time)
    {
        foreach (var user in users)
        {
            foreach (var stat in nightModifier)
            {
                user.stat.RemoveModifier(stat);
            }

            // Each day modifier is removed before it is added, so a repeated day signal does not
            // add a second copy on top of the first.
            foreach (var stat in dayModifier)
            {
                user.stat.RemoveModifier(stat);
                user.stat.AddModifier(stat);
            }
        }

    }

    private void ApplyNightModifier(float time)
    {
        foreach (var user in users)
        {
            foreach (var stat in dayModifier)
            {
                user.stat.RemoveModifier(stat);
            }

            foreach (var stat in nightModifier)
            {
                user.stat.RemoveModifier(stat);
                user.stat.AddModifier(stat);
            }
        }
    }
    #endregion

    #region IItemFunctionUnequip implementation

    public void OnUnequip(DefaultBehavior user)
    {
        DayTimeController.Instance.RemoveListener(ApplyNightModifier, ApplyDayModifier);

        RemoveAll(user);
        users.Remove(user);
    }

    /// <summary>
    /// Both sets are removed because the current phase is not stored, and removing the inactive set
    /// is expected to have no effect.
    /// </summary>
    private void RemoveAll(DefaultBehavior user)
    {
        foreach (var stat in dayModifier)
        {
            user.stat.RemoveModifier(stat);
        }

        foreach (var stat in nightModifier)
        {
            user.stat.RemoveModifier(stat);
        }
    }

    #endregion
}
