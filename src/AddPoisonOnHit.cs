/*
 * Equipping adds a PoisonOnHit component to the user's GameObject and copies in this item's poison
 * effect, strength and duration.
 */
using UnityEngine;

public class AddPoisonOnHit : IItemFunctionEquip {
	public GameObject poisonEffect;
	
	public float strength;
	public float duration;
	

	#region IItemFunctionEquip implementation
	public void OnEquip (DefaultBehavior user)
	{
		PoisonOnHit poisonOnHit = user.gameObject.AddComponent<PoisonOnHit> ();
		poisonOnHit.poisonEffect = this.poisonEffect;
		
		poisonOnHit.strength = strength;
		poisonOnHit.duration = duration;
	}
	#endregion
}
