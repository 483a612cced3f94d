/*
 * On pickup, shortens the collector's PowerSkill cooldown by value, but only when that component
 * is present.
 */
using UnityEngine;

public class Power : PickUp {
	public float value;

	protected override void OnPickUp(GameObject o)
	{
		if (o.GetComponent<PowerSkill>()) {
			o.GetComponent<PowerSkill>().CutCooldown(value);
		}
	}
}
