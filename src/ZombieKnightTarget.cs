/*
 * Shielded enemy target that blocks every undodged hit unless its pull_sword animation is playing.
 * Blocks cost no health and return false, so attackers skip hit feedback and knockback.
 */
using UnityEngine;

public class ZombieKnightTarget : Targetable {
	public AudioClip[] shieldSounds;
	
	private bool CheckBlock(Vector2 hitPos) {
		switch(behavior.motion.direction) {
		case Motion.Direction.Left:
			if (hitPos.x < transform.position.x) {
				return true;
			}
			return false;
		case Motion.Direction.Right:
			if (hitPos.x > transform.position.x) {
				return true;
			}
			return false;
		default:
			return false;
		}
	}

	protected override void PlayDeadSound() {
        base.PlayDeadSound();
    }

    public override bool Hurt(float dmg, Vector2 hitPos) {
        if (Dodge()) {
            return false;
        }
		var animationState = behavior.CheckAnimation("pull_sword");
		// The invulnerability window opens even for blocked hits.
		if (_invulTime > 0f) {
		    dmg = 0f;
		}
		else {
		    _invulTime = invulTime;
		}
		if (!animationState) {
			shieldSounds.PlayOneShot();
			// The damage field of OnBlock's Hit stays 0.
			var res = new Hit();
			res.target = lastDmgSource;
			SendMessage("OnBlock", res, SendMessageOptions.DontRequireReceiver);
		} else {
        dmg *= 1f - behavior.stat.modified.resistance;
        health -= dmg;
        PlayHitSound();
        GenerateHitEffect(hitPos);
			var res = new Hit();
			res.target = lastDmgSource;
			res.damage = dmg;
			SendMessage("OnHit", res, SendMessageOptions.DontRequireReceiver);
		}
        // Both branches pass false to behavior.Hurt.
        behavior.Hurt(false);

        return animationState;
    }
}
