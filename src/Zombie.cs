/*
 * Zombie enemies register in a shared static list on Awake and leave it on death or destruction.
 * The list node is kept so removal is direct and happens once. Death feeds the combo, drops loot,
 * unlocks the skin and raises onDead. Destruction resets modifiers, layers, sprite color, pause
 * state and buffs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zombie : DefaultBehavior
{
	public static LinkedList<Zombie> zombies = new LinkedList<Zombie>();
	public int crystalValue;

	public event System.Action<Zombie> onDead;

	public static void SleepAll()
	{
		foreach (Zombie z in zombies)
		{
			GroundRiser gr = z.GetComponent<GroundRiser>();
			// Only zombies with a GroundRiser are put to sleep.
			if (gr)
				gr.Sleep(0.5f, 0.5f);
		}
	}

	public ZombieData data { get; set; }
	public ZombieSkin skin { get; set; }

	private LinkedListNode<Zombie> node;

	protected override void Awake()
	{
		base.Awake();
		node = zombies.AddLast(this);
	}

	private void Start()
	{
		// The skin is applied in Start, so it can be assigned between Awake and Start.
		if (skin != null)
		{
			animator.runtimeAnimatorController = skin.animator;
		}
	}

	private void OnHit()
	{
		ComboManager.Instance.ResetDecay();
	}

	private void OnDead()
	{
		if (node != null)
		{
			zombies.Remove(node);
			node = null;
		}
		ComboManager.Instance.AddCombo();
		// The drop appears one unit above the zombie.
		DropManager.Instance.GetDrop(data.id, transform.position + Vector3.up);
		if (skin != null)
		{
			PlayerDataManager.Instance.UnlockZombie(skin.id);
		}
		if (onDead != null)
			onDead(this);
	}

	void OnDestroy()
	{
		if (node != null)
		{
			zombies.Remove(node);
			node = null;
		}
		stat.ResetModifier();
		Include();
		sprite.GetComponent<SpriteRenderer>().color = Color.white;
		GetComponent<Pausable>().Resume();
		foreach (Buff b in GetComponents<Buff>())
			b.Dispose();
	}
}
