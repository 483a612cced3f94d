/*
 * Equipping adds a SlowAura component to the user's GameObject and copies this item's amount,
 * duration, radius, layer filter, tick and target cap into it.
 */
using UnityEngine;

public class AddSlowAura : IItemFunctionEquip {
	/// <summary>
	/// These defaults (radius 1, tick 0.5, cap 50) apply unless the inspector overrides them.
	/// </summary>
	public float radius = 1;
	public float amount;
	public float duration;
	public float tick = 0.5f;
	public int maxTarget = 50;

	public LayerMask	filter;

	#region IItemFunctionEquip implementation
	public void OnEquip (DefaultBehavior user)
	{
		SlowAura slowAura = user.gameObject.AddComponent<SlowAura> ();
		slowAura.amount = amount;
		slowAura.duration = duration;
		slowAura.radius = radius;
		slowAura.filter = filter;
		slowAura.tick = tick;
		slowAura.maxTarget = maxTarget;
	}
	#endregion
}
