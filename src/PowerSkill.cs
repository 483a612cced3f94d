/*
 * Base for special skills. Use checks that the game is running and pausable and that the player is
 * ready and grounded. It then adds an Invulnerable component, starts the cooldown, freezes the
 * player and starts a QTE that calls Perform. Subclasses continue from Perform and ConfirmSkill
 * and must end with FinishSkill, which drops the invulnerability, resumes control, sends OnSkill
 * and records analytics. While a skill runs the game is marked unpausable, which also blocks a
 * second Use until Resume.
 */
using UnityEngine;
using FullInspector;

public class PowerSkill : BaseBehavior {
	public float invulDuration = 1f;
	public float cooldown;
	public float defaultCooldownCut;
	public float baseDamage;
	public float bonusDamage;
	public QTE qte;
	public AudioClip sequenceSound;
	public AudioClip[] skillDialogs;
	public float dialogDelay;
	
	System.Action<float> _onCutCooldown;
	public event System.Action<float> onCutCooldown {
		add { _onCutCooldown += value; }
		remove { _onCutCooldown -= value; }
	}
	
	[NotSerialized]
	public float _cooldown { get; private set; }
	[NotSerialized]
	public bool isReady { get { return _cooldown <= 0; } }
	
	[NotSerialized]
	protected DefaultBehavior behavior;
	
	/// <summary>
	/// Set by Pause and read by Resume, so the two must alternate; a second Pause before Resume
	/// would save false and leave auto attack off.
	/// </summary>
	bool previousAttackState;
	Invulnerable invul;
	
	protected override void Awake () {
		base.Awake();
		behavior = GetComponent<DefaultBehavior>();
	}
	
	protected virtual void Update () {
		CutCooldown(Time.deltaTime);
	}
	
	protected void InvokeOnCutCooldown(float amount) {
		if(_onCutCooldown!=null) _onCutCooldown(amount);
	}
	
	protected void Pause() {
		Pausable.PauseObject();
		
		EquipRelic relic = GetComponent<EquipRelic>();
		if(relic!=null) relic.enabled = false;
		
		behavior.Exclude();
		
		behavior.motion.Stand();
		
		previousAttackState = behavior.weapon.autoAttack;
		behavior.weapon.autoAttack = false;
		
		behavior.GetComponent<PlayerControl>().Disable();
	}
	
	protected void Resume() {
		Pausable.ResumeObject();
		
		EquipRelic relic = GetComponent<EquipRelic>();
		if(relic!=null) relic.enabled = true;
		
		behavior.Include();
		
		behavior.weapon.autoAttack = previousAttackState;
		
		behavior.GetComponent<PlayerControl>().Enable();
		
		GameController.Instance.isPausable = true;
	}
	
	protected virtual void Perform(object parameter) {
		FinishSkill(0);
	}
	
	protected virtual void ConfirmSkill() {
	}
	
	protected void FinishSkill(int targetCount) {
		if(invul != null) {
			// The component stays until the delayed dispose runs, so the player remains
			// invulnerable for invulDuration after the skill ends.
			if(invulDuration > 0)
				CoroutineHelper.DoAfter(this, invulDuration, ()=>{invul.Dispose();invul=null;});
			else {
				invul.Dispose();
				invul = null;
			}
		}
		
		Resume();
		
		SendMessage("OnSkill", targetCount, SendMessageOptions.DontRequireReceiver);
		
		Analytics.RecordSpecialAction(StageManager.playedStage, "action_special_skill", targetCount);
	}
	
	public void CutCooldown(float amount) {
		if(_cooldown > 0) {
			// Listeners still receive the full amount asked for: with 0.5 left and a cut of 2, the
			// cooldown becomes 0 and the event gets 2.
			_cooldown = Mathf.Max(0, _cooldown-amount);
			InvokeOnCutCooldown(amount);
		}
	}
	
	public void CutCooldown() {
		CutCooldown(defaultCooldownCut);
	}
	
	public void Reset() {
		_cooldown = cooldown;
	}
	
	public bool Use() {
		if(GameController.Instance==null || !GameController.Instance.isPausable || GameController.Instance.state != GameController.GameState.Run)
			return false;
		
		if(isReady && behavior.motion.onGround) {
			invul = gameObject.AddComponent<Invulnerable>();
			
			_cooldown=cooldown;
		
			Pause();
			
			qte.StartQTE(Perform);
			
			if(sequenceSound) Audio2DExtension.PlayOneShot(sequenceSound, false);
			CoroutineHelper.DoAfter(this, dialogDelay, ()=> Audio2DExtension.PlayOneShot(skillDialogs, false));
			
			GameController.Instance.isPausable = false;
			
			return true;
		} else {
			return false;
		}
	}
}
