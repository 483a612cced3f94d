/*
 * Counts the cooldown down by Time.deltaTime every frame. Once it runs out, the strike hits a
 * random collider inside a circle around the user, or the empty spot when there is none, and the
 * cooldown restarts. Bosses take damage scaled by their maximum health; other zombies die at once.
 */
using UnityEngine;
using Randomize = UnityEngine.Random;

public class ThunderStrike : IItemFunctionUpdate {
	public float cooldown;
	public Vector3 offset;
	public float radius;
	public LayerMask filter;
	public GameObject lightingEffect;
	public AudioClip lightingSound;
	public Vector2 shakeVector = new Vector2(0f, 0.5f);
	public float shakeDuration = 0.5f;
	
	private float _cooldown = 0f;
	private Collider2D[] _colliders;
	private Collider2D[] colliders {
		get {
			if (_colliders == null) {
				// The buffer holds 5 entries, so the overlap query returns at most five colliders
				// and the strike picks among those.
				_colliders = new Collider2D[5];
			}
			return _colliders;
		}
	}
	private void GenerateEffect(Vector2 pos)
	{
		lightingEffect.Spawn(pos);
		lightingSound.PlayOneShot(false);
	}
	public void OnUpdate(DefaultBehavior user)
	{
		if (_cooldown > 0) {
			_cooldown -= Time.deltaTime;
			// The method returns after decrementing, so the strike comes on the frame after the
			// cooldown reaches zero.
			return;
		}
		Vector3 pos = user.GetPosition() + offset;
		int found = Physics2D.OverlapCircleNonAlloc(pos, radius, colliders, filter.value);
		if (found > 0) {
			int i = Randomize.Range(0, found);
			Zombie zb = colliders[i].GetComponent<Zombie>();
			if (zb.target.IsDead) {
				// A dead target returns without resetting the cooldown, so the query runs again
				// next frame.
				return;
			}
			if (zb.characterType == CharacterType.Boss) {
				zb.animator.SetTrigger("scorched");
				// The damage is MaxHealth times the damageOnBoss factor; for example, 1000 health
				// with a factor of 0.2 gives 200.
				zb.target.Hurt(zb.target.MaxHealth * BlessingManager.Instance.damageOnBoss, zb.transform.position, user);
			} else {
				zb.sprite.GetComponent<SpriteRenderer>().color = Color.black;
				zb.target.Dead(user);
			}

			GenerateEffect(zb.transform.position);
			GameCamera.Instance.Shake(shakeVector, shakeDuration, 0, false);
			_cooldown = cooldown;
		} else {
			// With no collider in range, the user plays the scorched trigger and the effect lands
			// at the circle's center.
			user.animator.SetTrigger("scorched");
			GenerateEffect(pos);
			GameCamera.Instance.Shake(shakeVector, shakeDuration, 0, false);
			_cooldown = cooldown;
		}
	}
}
