/*
 * Power skill that lifts the player to flyTo along a tween, then drives it straight down. The
 * first collision while stomping throws and hurts every living zombie, re-enables the Bouncer and
 * finishes the skill.
 */
using UnityEngine;
using DaikonForge.Tween;
using DaikonForge.Tween.Unity;
using DaikonForge.Tween.Easing;

public class Skyfall : PowerSkill {
	public AudioClip flySound;
	public AudioClip stompSound;
	
	public GameObject stompEffect;
	
	public Vector3 flyTo;
	public float stompSpeed;
	public float stompForce;
	
	public float flyTime;
	public float minRatio;
	public float maxRatio;

	float ratio;
	
	bool isStomping;
	
	protected override void  Perform (object parameter) {
		ratio = (float) parameter;
		
		// The body is kinematic during the flight so physics does not fight the tween; Stomp turns
		// this back off.
		behavior.rigidbody2D.isKinematic = true;
		Fly();
	}
	
	void Fly() {
		if(flySound) Audio2DExtension.PlayOneShot(flySound, false);
		
		Tween.MoveTo(transform, flyTo)
			.SetDuration(flyTime)
			.SetEasing(TweenEasingFunctions.EaseOutCubic)
			.SetAutoCleanup(true)
			.OnCompleted(Stomp)
			.Play();
		
		
		GameCamera.Instance.Shake(new Vector2(0,0.2f), 0.3f, 0, false);
	}
	
	void Stomp(TweenBase sender) {
		behavior.rigidbody2D.isKinematic = false;
		behavior.rigidbody2D.velocity = new Vector2(0, -stompSpeed);
		isStomping = true;
		
		GetComponent<Bouncer>().enabled = false;
	}
	
	void OnCollisionEnter2D(Collision2D col) {
		// Any collision ends the stomp, not only one with the ground.
		if(isStomping) {
			int count = 0;
			
			float r = maxRatio-minRatio; // remap 0-1 to range(min, max)
			float ratioApplied = ratio*r + minRatio;
			
			foreach(var t in Zombie.zombies) {
				if(!t.target.IsDead) {
					var pos = (Vector2)t.transform.position;
					var m = t.motion;
					// Pushes each zombie toward world x = 0, with a lift half the horizontal
					// force: stompForce 10 and ratio 1 give (±10, 5).
					int dir = pos.x < 0 ? 1 : -1;
					m.ForceThrow (new Vector2(stompForce*ratioApplied*dir, 0.5f*stompForce*ratioApplied));
					t.target.Hurt((baseDamage+bonusDamage)*ratioApplied, t.transform.position, behavior);
					count++;
				}
			}
			
			if(stompSound) Audio2DExtension.PlayOneShot(stompSound, false);
			if(stompEffect) stompEffect.Spawn(transform.position);
			
			GameCamera.Instance.Shake(new Vector2(0,0.5f), 1f);
			isStomping = false;
			FinishSkill(count);
			
			GetComponent<Bouncer>().enabled = true;
		}
	}
}
