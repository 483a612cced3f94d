/*
 * While equipped, sets RecordMonitor's forcedMultiplier to the configured value; on unequip,
 * resets it to 1.
 */
using UnityEngine;

public class ScoreMultiplier : IItemFunctionEquip, IItemFunctionUnequip, IEquippable {
	public float forcedMultiplier;
	public ScoreMultiplier()
	{
		
	}
	public void OnEquip(DefaultBehavior user)
	{
		RecordMonitor.Instance.forcedMultiplier = forcedMultiplier;
	}
	public void OnUnequip(DefaultBehavior user)
	{
		RecordMonitor.Instance.forcedMultiplier = 1f;
	}
}
