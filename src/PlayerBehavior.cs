/*
 * Player base: adds a daze stat modifier that blocks and hits apply for dazeDuration seconds,
 * raises OnPlayerDeath from OnDead and clears the combo on Dead. It also holds the upgrade hooks
 * that subclasses override, and it swaps skins.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerBehavior : DefaultBehavior
{
	public PlayerCharacter pcData;
	public PlayerSkin equippedSkin;
	
	protected StatModifier dazeModifier;

	public float dazeAmount = 0.5f;
	public float dazeDuration = 0.5f;
	protected float _dazeDuration;

	public event System.Action OnPlayerDeath;

	protected override void Awake()
	{
		base.Awake();
		dazeModifier = new StatModifier()
		{
			amount = dazeAmount,
			func = StatModifier.Func.Rep,
			priority = 20
		};
	}

	protected override void Update()
	{
		base.Update();
		// Counts the daze down; once it runs out, the modifier is removed, and this removal
		// repeats each frame afterward.
		if (_dazeDuration > 0)
			_dazeDuration -= Time.deltaTime;
		else
			stat.RemoveModifier(dazeModifier);
	}

	void OnBlock(Targetable.Hit hit)
	{
		// Remove then add, so the modifier is held once and the timer restarts.
		stat.RemoveModifier(dazeModifier);
		stat.AddModifier(dazeModifier);
		_dazeDuration = dazeDuration; 
	}

	void OnHit()
	{
		stat.RemoveModifier(dazeModifier);
		stat.AddModifier(dazeModifier);
		_dazeDuration = dazeDuration;
	}

	void OnDead()
	{
		if (OnPlayerDeath != null)
			OnPlayerDeath();
	}

	public override void Dead()
	{
		base.Dead();
		ComboManager.Instance.ClearCombo();
	}

	public virtual void UpdateUpgrade()
	{
	}

	public virtual void SetUpgrade(int level)
	{
	}

	public void SetSkin(PlayerSkin skin)
	{
		// The old skin's effect is removed before the new animator and effect are applied.
		if (equippedSkin != null)
			SkinEffectManager.Instance.Remove(this, equippedSkin);
		animator.runtimeAnimatorController = skin.animator;
		SkinEffectManager.Instance.Apply(this, skin);
		equippedSkin = skin;
	}
}
