/*
 * When equipped, attaches a new AutoReviver component to the user's GameObject and copies this
 * item's cooldown, health scale and effect onto it.
 */
using UnityEngine;

public class AddAutoReviver : IItemFunctionEquip
{
    public float cooldown;
    public float healthScale;
    public GameObject effect;

    #region IItemFunctionEquip implementation
    public void OnEquip(DefaultBehavior user)
    {
        AutoReviver reviver = user.gameObject.AddComponent<AutoReviver>();
        reviver.cooldown = cooldown;
        reviver.healthScale = healthScale;
        reviver.effect = effect;
    }
    
    #endregion
}
