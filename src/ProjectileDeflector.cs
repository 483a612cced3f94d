/*
 * Each physics step finds up to 50 colliders on the filter layers inside its collider bounds or
 * its offset area. It sends back those projectiles that are moving toward it, optionally tilting
 * them by a random angle, and lets them hit the deflectTo layers.
 */
using UnityEngine;

public class ProjectileDeflector : MonoBehaviour {
	public LayerMask deflectionFilter;
	public LayerMask deflectTo;
	public float speedScale = 1;
	public float minAngle, maxAngle;
	
	public bool useCollider;
	public Rect area;
	
	public AudioClip deflectSound;
	
	Collider2D[] hits;
	
	void Awake() {
		hits = new Collider2D[50];
	}

	void FixedUpdate () {
		int numHit = 0;
		
		if(useCollider) {
			numHit = Physics2D.OverlapAreaNonAlloc (collider2D.bounds.min, collider2D.bounds.max, hits, deflectionFilter.value);
		} else {
			Vector2 min = (Vector2)transform.position + new Vector2(area.xMin, area.yMin);
			Vector2 max = (Vector2)transform.position + new Vector2(area.xMax, area.yMax);
			numHit = Physics2D.OverlapAreaNonAlloc (min, max, hits, deflectionFilter.value);
		}
		
		if(numHit > 0) {
			bool deflected = false;
			for(int i=0; i< numHit; i++) {
				// Every collider found must carry a BasicProjectile; a positive dot product means
				// the projectile is heading toward this object.
				var projectile = hits[i].GetComponent<BasicProjectile>();
				var dir = (Vector2)(transform.position - projectile.transform.position);
				if(Vector2.Dot(dir, projectile.rigidbody2D.velocity)>0) {
					Vector2 vel = projectile.rigidbody2D.velocity * -1f * speedScale;
					if(minAngle!=0 || maxAngle!=0 ) {
						// The sign flip mirrors the tilt for leftward shots: a 30 degree angle
						// turns (10, 0) into (8.66, 5) and (-10, 0) into (-8.66, 5), both upward.
						float angle = UnityEngine.Random.Range(minAngle, maxAngle)*Mathf.Deg2Rad*(vel.x>=0? 1 : -1);
						float x1 = vel.x * Mathf.Cos(angle) - vel.y * Mathf.Sin(angle);
						float y1 = vel.x * Mathf.Sin(angle) + vel.y * Mathf.Cos(angle);
						vel = new Vector2(x1,y1);
					}
					projectile.SetVelocity(vel);
					projectile.filter.value |= deflectTo.value;
					deflected = true;
				}
			}
			// The sound plays once a step, and only when a projectile was turned back.
			if(deflected && deflectSound) Audio2DExtension.PlayOneShot(deflectSound, false);
		}
	}
	
	void OnDrawGizmosSelected() {
		if(!useCollider) {
			Gizmos.color = Color.green;
			Gizmos.DrawWireCube(transform.position + (Vector3)area.center, new Vector2(area.width, area.height));
		}
	}
}
