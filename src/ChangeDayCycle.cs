/*
 * Equipping overwrites the global day and night durations with this item's values, and unequipping
 * puts back the values that were in place before.
 */
using UnityEngine;

public class ChangeDayCycle : IItemFunctionEquip, IItemFunctionUnequip, IEquippable {
    public float dayDuration;
    public float nightDuration;

    private float originalDayDur;
    private float originalNightDur;

    #region IItemFunctionEquip implementation
    public void OnEquip (DefaultBehavior user)
	{
        // These saved values are what OnUnequip restores, so it must follow an OnEquip on the same
        // instance.
        originalDayDur = DayTimeController.Instance.dayDuration;
        originalNightDur = DayTimeController.Instance.nightDuration;

        DayTimeController.Instance.dayDuration = dayDuration;
        DayTimeController.Instance.nightDuration = nightDuration;
	}
    #endregion

    #region IItemFunctionUnequip implementation

    public void OnUnequip(DefaultBehavior user)
    {
        DayTimeController.Instance.dayDuration = originalDayDur;
        DayTimeController.Instance.nightDuration = originalNightDur;
    }

    #endregion
}
