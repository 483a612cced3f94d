/*
 * Power skill that plays a shot animation on Perform. On ConfirmSkill it spawns an arrow effect
 * facing the player's way and schedules the rain visuals and the damage, both timed from that
 * call. ApplyDamage hurts every living zombie by the remapped QTE ratio and roots it before
 * FinishSkill reports the count.
 */
using UnityEngine;

public class RainOfArrow : PowerSkill {
	public float rainAfter;
	public float damageAfter;
	
	public Vector2 shakeMagnitude;
	public float shakeDuration;
	public float shakeDelay;
	public float rootDuration;
	
	public GameObject arrowEffect;
	public GameObject arrowRainEffect;
	public GameObject rootEffect;
	public float minRatio;
	public float maxRatio;
	
	float ratio;
	
	protected override void Perform(object parameter) {
		ratio = (float)parameter;
		Shoot();
	}
	
	protected override void  ConfirmSkill ()
	{
		var ar = arrowEffect.Spawn(transform.position);
		// A Y rotation of 180 degrees mirrors the effect when the player faces left.
		ar.transform.rotation = Quaternion.Euler(new Vector3(0, behavior.motion.direction==Motion.Direction.Left ? 180 : 0, 0));
		ar.transform.parent = transform;
		
		CoroutineHelper.DoAfter(this, rainAfter, Rain);
		CoroutineHelper.DoAfter(this, damageAfter, ApplyDamage);
	}
	
	protected void ApplyDamage() {
		int count = 0;
		
		float r = maxRatio-minRatio; // remap 0-1 to range(min, max)
		float ratioApplied = ratio*r + minRatio;
				
		foreach(var t in Zombie.zombies) {
			if(!t.target.IsDead) {
				t.target.Hurt((baseDamage+bonusDamage)*ratioApplied, t.transform.position, behavior);
				// A new Rootable is added on each cast, even if the zombie already has one.
				var root = t.gameObject.AddComponent<Rootable>();
				root.duration = rootDuration;
				root.effect = rootEffect;
				count++;
			}
		}
		
		FinishSkill(count);
	}
	
	private void Shoot() {
		behavior.PlayAnimation("skill");
	}
	
	private void Rain() {
		arrowRainEffect.Spawn();
		GameCamera.Instance.Shake(shakeMagnitude, shakeDuration, shakeDelay, false);
	}
}
