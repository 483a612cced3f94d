/*
 * Equipping adds a LifeOnHit component to the user's GameObject, configured with this item's
 * amount and effect.
 */
using UnityEngine;

public class AddLifeOnHit : IItemFunctionEquip {
	public float amount;
	public GameObject effect;

	#region IItemFunctionEquip implementation
	public void OnEquip (DefaultBehavior user)
	{
		LifeOnHit lifeOnHit = user.gameObject.AddComponent<LifeOnHit> ();
		lifeOnHit.amount = amount;
		lifeOnHit.effect = effect;
	}
	#endregion
}
