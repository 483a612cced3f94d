/*
 * A Buff that makes a character explode. OnDead spawns an effect, plays a sound, shakes the camera
 * and damages each living Targetable within radius on the filter layers. Damage scales linearly
 * from centerScale at the centre to rimScale at the edge, unless constantDamage is set. Duplicates
 * merge the same way Burning's do.
 */
using UnityEngine;

/// <summary>
/// Exploding corpse, when character dead, cause explosion
/// </summary>
public class ExplodingCorpse : Buff {
	
	public float damage;
	public float radius;
	public float rimScale;
	public LayerMask filter;
	
	public GameObject explosionEffect;
	public AudioClip explosionSound;
	public float shakeMagnitude;
	
	public bool constantDamage;
	public float centerScale = 1.0f;
	/// <summary>
	/// When true, distance uses only the horizontal gap.
	/// </summary>
	public bool simpleDistance = true;
	
	private void Awake() {
		var explodings = GetComponents<ExplodingCorpse>();
		
		foreach (var exploding in explodings) {
			if (explodings.Length > 1) {
				if (exploding == this) {
					Destroy(exploding);
					
				} else {
					exploding.duration = Mathf.Max(duration, exploding.duration);
					exploding.Reset();
				}
			}
		}
		
		var defaultBehavior = GetComponent<DefaultBehavior>();
			
		if (defaultBehavior == null) {
			Destroy(this);
		}
	}
	
	private void OnDead() {
		GameObject o;
		
		if (explosionEffect) {
			o = explosionEffect.Spawn<GameObject>(transform.position);
			o.transform.localScale = Vector3.one;
		}
		
		if (explosionSound) {
			explosionSound.PlayOneShot();
		}
		
		GameCamera.Instance.Shake(new Vector2(1, 1) * shakeMagnitude, 0.3f);
		
		var splashes = Physics2D.OverlapCircleAll(transform.position, radius, filter.value);
		// For example, with centerScale 1, rimScale 0.5, radius 4 and a distance of 2, rel is 0.5
		// and scale is 0.75.
		var diff = rimScale - centerScale;
		
		foreach (var splash in splashes) {
			var dist = 0f;
			
			if (simpleDistance) {
				var pos = splash.transform.position;
				dist = Mathf.Abs(pos.x - transform.position.x);
			}
			else { 
				dist = (splash.transform.position - transform.position).magnitude;
			}
			
			// Distance is clamped to the radius, and constantDamage keeps scale at centerScale.
			var rel = constantDamage ? 0.0f : Mathf.Clamp(dist / radius, 0f, 1f);
			var scale = centerScale + rel * diff;
			
			var targetable = splash.GetComponent<Targetable>();
			
			if (targetable != null) {
				if (!targetable.IsDead) {
					// The attacker is passed only when source is set, cast to DefaultBehavior.
					if (source == null) {
						targetable.Hurt(damage * scale, splash.transform.position);
					} else {
						targetable.Hurt(damage * scale, splash.transform.position, (DefaultBehavior) source);
					}
				}
			}
		}
	}
}
