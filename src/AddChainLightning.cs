/*
 * Equipping attaches a new ChainLightning component to the user's GameObject and configures it
 * with this item's radius, damage, reduction, chain limit, offset, effect prefab, effect length
 * and sound.
 */
using UnityEngine;

public class AddChainLightning : IItemFunctionEquip {
	public float radius;
	public float baseDamage;
	public float reduction;
	public int maxChain;
	public Vector3 offset;
	
	public GameObject effect;
	public float effectLength;
	public AudioClip effectSound;

	#region IItemFunctionEquip implementation
	public void OnEquip(DefaultBehavior user)
	{
		// AddComponent adds a fresh instance on every call, so equipping twice leaves two
		// components.
		ChainLightning chainLightning = user.gameObject.AddComponent<ChainLightning> ();
		chainLightning.radius = radius;
		chainLightning.baseDamage = baseDamage;
		chainLightning.reduction = reduction;
		chainLightning.maxChain = maxChain;
		chainLightning.offset = offset;
		chainLightning.effect = effect;
		chainLightning.effectLength = effectLength;
		chainLightning.effectSound = effectSound;
	}
	#endregion
}
