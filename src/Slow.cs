/*
 * A buff that multiplies the object's stat by 1 - amount at priority 10 while active, so amount
 * 0.3 leaves 70%, and keeps each live Slow in the static slows list from Awake until Dispose.
 */
using UnityEngine;
using System.Collections.Generic;

public class Slow : Buff {

	public static LinkedList<Slow> slows = new LinkedList<Slow>();

	public float amount;

	private DefaultBehavior behavior;
	private LinkedListNode<Slow> node;
	private StatModifier modifier;

	void Awake() {
		behavior = GetComponent<DefaultBehavior>();
		if (behavior == null) {
			Destroy(this);
		} else {
			// The node is kept so Dispose can unlink this entry without searching the list.
			node = slows.AddLast(this);
		}
	}

	protected override void ApplyOnStart() {
		modifier = new StatModifier() {
			amount = 1 - amount,
			func = StatModifier.Func.Mul,
			priority = 10
		};
		behavior.stat.AddModifier(modifier);
	}

	public override void Dispose() {
		behavior.stat.RemoveModifier(modifier);
		slows.Remove(node);
		node = null;
		base.Dispose();
	}
	
}
