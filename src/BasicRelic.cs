/*
 * This serialized asset acts as an item by forwarding equip, unequip, update and fixed update to
 * an optionally assigned handler for each one. A call whose handler is unset does nothing. Unequip
 * falls back to the equip handler when that object also implements IEquippable, so a single object
 * such as BuffStat can undo its own effect.
 */
using UnityEngine;

public class BasicRelic : FullInspector.BaseScriptableObject, IItemFunctionEquip, IItemFunctionUnequip, IEquippable, IItemFunctionUpdate, IItemFunctionFixedUpdate, IItem {
    /// <summary>
    /// The handlers are interface-typed fields, so they depend on the FullInspector base class to
    /// be serialized.
    /// </summary>
    [SerializeField]
    private IItemFunctionEquip onEquip;

	[SerializeField]
    private IItemFunctionUnequip onUnequip;

	[SerializeField]
    private IItemFunctionUpdate onUpdate;

	[SerializeField]
	private IItemFunctionFixedUpdate onFixedUpdate;

	#region IItemFunctionEquip implementation
	public virtual void OnEquip (DefaultBehavior user)
	{
        if (onEquip != null)
            onEquip.OnEquip(user);
    }
	#endregion

	#region IItemFunctionUnequip implementation
	public virtual void OnUnequip (DefaultBehavior user)
	{
		if (onUnequip != null)
			onUnequip.OnUnequip (user);
		else if (onEquip is IEquippable)
			(onEquip as IEquippable).OnUnequip (user);
    }
	#endregion

	#region IItemFunctionUpdate implementation
	public virtual void OnUpdate (DefaultBehavior user)
	{
		if (onUpdate != null) {
			onUpdate.OnUpdate (user);
        }
    }
	#endregion

	public virtual void OnFixedUpdate(DefaultBehavior user)
	{
		if (onFixedUpdate != null) {
			onFixedUpdate.OnFixedUpdate(user);
		}
	}
}
