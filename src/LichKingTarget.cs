/*
 * Gives a boss extra lives: at zero health it feigns death, and hits then drain a separate
 * phylactery pool instead of health. Each fake death sets a lower milestone, and driving the
 * phylactery down to it revives the boss at full health. Once maxDeath deaths are spent, the pool
 * can reach zero for a real death. UpdateHealth fills the pool, and while the pool is zero Update
 * calls Dead.
 */
using UnityEngine;

public class LichKingTarget : Targetable {
	public float healthScale;
	public float phylacteryScale;
	public int maxDeath;
	public AudioClip reviveSound;
		
	public int deathCounter {get; private set;}
	public bool isFakeDead {get; private set;}
	
	float phylactery;
	float phylacteryMilestone;
	float lastScale = 1f;
	
	protected override void Awake() {
		base.Awake();
		deathCounter = 0;
		isFakeDead = false;
	}

	protected override void Update () {
		if(phylactery > 0) {
			// Revives only while fake dead, with deaths left, and once damage has pushed the
			// phylactery down to the milestone.
			if(isFakeDead && deathCounter<maxDeath && phylactery <= phylacteryMilestone) 
				Revive();
			
			if((float)health > 0) 
				Regenerate();
			else if(!isFakeDead)
				FakeDead();
		} else if(!isDead) Dead();
		
		if(_invulTime>0) _invulTime-=Time.deltaTime;
	}
	
	protected override void PlayDeadSound() {
		if(deadSound!=null && deadSound.Length>0) 
			Audio2DExtension.PlayAllOneShot(deadSound, false);
	}
	
	public override bool Hurt (float dmg, Vector2 hitPos) {
		if((float)health > 0) 
			return base.Hurt(dmg, hitPos);
		else {			
			if(_invulTime > 0) dmg = 0;
			else _invulTime = invulTime;
			
			// The clamp stops a single hit from passing the milestone.
			phylactery = Mathf.Max(phylactery-dmg, phylacteryMilestone);
			
			PlayHitSound();
			GenerateHitEffect(hitPos);
			
			behavior.Hurt();
			SendMessage("OnHit", new Hit{
				target = lastDmgSource,
				damage = dmg
			}, SendMessageOptions.DontRequireReceiver);
			
			return true;
		}
	}
	
	void FakeDead() {
		deathCounter += 1;
		isFakeDead = true;
		
		// Milestone = phylacteryScale × MaxHealth × lastScale × (1 − deaths/maxDeath). With a pool
		// of 200 and maxDeath 3 it is 133.3, then 66.7, then 0, where Revive no longer fires. The
		// float cast avoids integer division.
		phylacteryMilestone = phylacteryScale*behavior.target.MaxHealth*lastScale*(1-(float)deathCounter/maxDeath);
		
		behavior.motion.enabled = false;
		behavior.ready = false;
		behavior.Exclude ();

		PlayDeadSound();
		behavior.PlayAnimation("fake_dead");
	}
	
	void ConfirmDead() {
		behavior.ready = true;
		behavior.Include();
	}
	
	void Revive() {
		isFakeDead = false;
		health = (SecureFloat) MaxHealth;
		
		behavior.motion.enabled = true;
		behavior.ready = false;
		behavior.Exclude();
		
		if(reviveSound) Audio2D.Instance.Play(reviveSound);
		
		behavior.PlayAnimation("revive");
	}
	
	public override void UpdateHealth(float scale) {
		base.UpdateHealth (scale);
		phylactery = phylacteryScale*behavior.target.MaxHealth*scale;
		lastScale = scale;
	}
	
	public override float MaxHealth {
		get {
			return healthScale*behavior.stat.modified.health;
		}
	}
}
