/*
 * Equipping adds a StaticField component to the user's GameObject and passes it the damage and
 * interval plus two effect and sound pairs: one for the field itself and one for its lightning.
 */
using UnityEngine;

public class AddStaticField : IItemFunctionEquip {
	public float damage;
	public float interval;
	
	public GameObject staticFieldEffect;
	public AudioClip staticFieldSound;
	
	public GameObject lightningEffect;
	public AudioClip lightningSound;

	#region IItemFunctionEquip implementation
	public void OnEquip (DefaultBehavior user)
	{
		StaticField staticField = user.gameObject.AddComponent<StaticField> ();
		staticField.damage = damage;
		staticField.interval = interval;
		staticField.staticFieldEffect = staticFieldEffect;
		staticField.staticFieldSound = staticFieldSound;
		staticField.lightningEffect = lightningEffect;
		staticField.lightningSound = lightningSound;
	}
	#endregion
}
