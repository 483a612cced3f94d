/*
 * Shared base for characters: Awake caches the transform, the child named "sprite" with its
 * Animator, and the sibling weapon, motion, target and power skill components. Update then copies
 * motion and death state into the Animator every frame. Attack, Hurt and Dead drive animator
 * triggers and states, and Move flips facing through the x scale. Include and Exclude move child
 * LayerSwitchers back from or into the "Empty" layer, and Dead calls Exclude first.
 */
using UnityEngine;

public class DefaultBehavior : MonoBehaviour
{
	public CharacterType characterType;
	public CharacterStat stat;
	public LayerMask targetFilter;

	public Transform cachedTransform { get; private set; }
	public Transform sprite { get; protected set; }
	public Animator animator { get; protected set; }
	public BasicWeapon weapon { get; protected set; }
	public Motion motion { get; protected set; }
	public Targetable target { get; protected set; }
	public PowerSkill powerSkill { get; protected set; }
	public bool ready { get; set; }

	private LayerSwitcher[] layerSwitchers;

	protected virtual void Awake()
	{
		cachedTransform = transform;
		sprite = cachedTransform.Find("sprite");
		animator = sprite.GetComponent<Animator>();
		weapon = GetComponent<BasicWeapon>();
		motion = GetComponent<Motion>();
		target = GetComponent<Targetable>();
		powerSkill = GetComponent<PowerSkill>();
		ready = true;
	}

	protected virtual void Update()
	{
		UpdateAnimation(animator);
	}

	/// <summary>
	/// vX gets the absolute horizontal speed, so facing does not matter; vY keeps its sign, so
	/// rising and falling differ.
	/// </summary>
	private void UpdateAnimation(Animator a)
	{
		a.SetBool("onGround", motion.onGround);
		a.SetFloat("vX", Mathf.Abs(motion.velocity.x));
		a.SetFloat("vY", motion.velocity.y);
		a.SetBool("dead", target.IsDead);
	}

	public virtual void Attack()
	{
		animator.SetTrigger("attack");
	}

	public virtual void Move()
	{
		Vector3 localScale = cachedTransform.localScale;
		// The integer value of the direction becomes the x scale, so its sign sets which way the
		// character faces.
		localScale.x = (int)motion.direction;
		cachedTransform.localScale = localScale;
	}

	public virtual void Hurt(bool isStagger)
	{
		if (isStagger)
			animator.SetTrigger("hurted");

		// The blink overlay plays on every hit, staggering or not.
		animator.Play("Overlay.blink");
	}

	public void Hurt()
	{
		Hurt(true);
	}

	public virtual void Dead()
	{
		Exclude();
		animator.SetBool("hurted", false);
		animator.SetBool("dead", target.IsDead);
		animator.Play("dead");
	}

	public Vector3 GetPosition()
	{
		return cachedTransform.position;
	}

	public void PlayAnimation(string animName)
	{
		animator.Play(animName);
	}

	public bool CheckAnimation(string animName, int layer = 0)
	{
		return animator.GetCurrentAnimatorStateInfo(layer).IsName(animName);
	}

	public void Include(LayerMask exceptMask)
	{
		// Switchers are looked up on the first call and reused, so children added later are not
		// affected.
		if (layerSwitchers == null)
			layerSwitchers = GetComponentsInChildren<LayerSwitcher>();

		foreach (LayerSwitcher s in layerSwitchers)
		{
			// Bit for the switcher's base layer, e.g. base layer 8 gives 256; the switcher is
			// skipped when that bit is set in exceptMask, so passing 0 affects every switcher.
			int mask = 1 << s.baseLayer;
			if ((mask & exceptMask.value) == 0)
				s.ResetLayer();
		}
	}

	public void Include()
	{
		Include(0);
	}

	public void Exclude(LayerMask exceptMask)
	{
		if (layerSwitchers == null)
			layerSwitchers = GetComponentsInChildren<LayerSwitcher>();

		foreach (LayerSwitcher s in layerSwitchers)
		{
			int mask = 1 << s.baseLayer;
			if ((mask & exceptMask.value) == 0)
				s.SwitchLayer("Empty");
		}
	}

	public void Exclude()
	{
		Exclude(0);
	}
}
