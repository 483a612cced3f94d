/*
 * On an attack, when ready, hurts the hit target with baseDamage and then jumps to the nearest
 * unstruck target within radius, cutting damage by reduction at each jump, until maxChain targets
 * are struck or none is left. Each jump draws a stretched bolt; a chain that ends early draws one
 * toward a random point beside the last target. Readiness returns once the weapon can attack
 * again, which also clears the struck list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChainLightning : MonoBehaviour {

	public float radius;
	public float baseDamage;
	public float reduction;
	public int maxChain;
	public Vector3 offset;
	public GameObject effect;
	public float effectLength;
	public AudioClip effectSound;

	private DefaultBehavior behavior;
	private bool readyToStrike;
	private BasicWeapon.Hit firstHit;
	private List<Targetable> struckTargets;
	private Collider2D[] hits;

	void Start() {
		behavior = GetComponent<DefaultBehavior>();
		readyToStrike = true;
		struckTargets = new List<Targetable>();
		// At most 50 colliders are considered for each jump.
		hits = new Collider2D[50];
	}

	void Update() {
		if (!readyToStrike) {
			if (behavior.weapon.CanAttack) {
				readyToStrike = true;
				struckTargets.Clear();
			}
		}
	}

	void OnAttack(BasicWeapon.Hit hit) {
		if (readyToStrike) {
			Chain(hit.target, baseDamage);
			readyToStrike = false;
		}
	}

	void Chain(Targetable target, float damage) {
		Vector3 struckPos = target.transform.position + offset;
		target.Hurt(damage, struckPos, behavior);
		struckTargets.Add(target);

		// With maxChain 3, reduction 0.25 and baseDamage 100, the three targets take 100, 75 and
		// 56.25.
		if (struckTargets.Count < maxChain) {
			int count = Physics2D.OverlapCircleNonAlloc(struckPos, radius, hits, behavior.targetFilter.value);
			Targetable struckTarget = null;
			float distance = 0;
			for (int i = 0; i < count; i++) {
				Targetable hitTarget = hits[i].GetComponent<Targetable>();
				// A collider without a Targetable gives null, which is skipped like a struck target.
				if (hitTarget == null || struckTargets.Contains(hitTarget)) continue;
				// Squared distances pick the same nearest target without a square root.
				float tempDist = (hitTarget.transform.position + offset - struckPos).sqrMagnitude;
				if (struckTarget == null || tempDist < distance) {
					struckTarget = hitTarget;
					distance = tempDist;
				}
			}
			if (struckTarget != null) {
				GenerateEffect(struckPos, struckTarget.transform.position + offset);
				Chain(struckTarget, damage * (1-reduction));
			} else {
				Vector3 pos = target.transform.position;
				// Random.Range with int arguments excludes the max, so the offset is -2, -1, 0 or
				// 1.
				pos.x += Random.Range(-2, 2);
				GenerateEffect(struckPos, pos);
			}
		}
	}

	void GenerateEffect(Vector3 src, Vector3 dst) {
		if (effectSound) {
			effectSound.PlayOneShot();
		}

		Vector2 distance = dst - src;
		GameObject bolt = effect.Spawn(src);
		float deg = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
		bolt.transform.Rotate(0, 0, deg);
		float len = distance.magnitude;
		// Stretches the bolt along x so an effect effectLength long spans the gap; a gap of 6 with
		// effectLength 2 gives scale 3.
		bolt.transform.localScale = new Vector3(len/effectLength, 1, 1);
	}
}
