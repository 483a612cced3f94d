/*
 * Equipping adds a StunOnHit component to the user's GameObject with this item's chance, duration
 * and effect.
 */
using UnityEngine;

public class AddStunOnHit : IItemFunctionEquip {

	public int chance;
	public float duration;
	public GameObject effect;

	#region IItemFunctionEquip implementation
	public void OnEquip (DefaultBehavior user)
	{
		StunOnHit stunOnHit = user.gameObject.AddComponent<StunOnHit> ();
		stunOnHit.chance = chance;
		stunOnHit.duration = duration;
		stunOnHit.effect = effect;
	}
	#endregion
}
