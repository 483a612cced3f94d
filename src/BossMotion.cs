/*
 * Replaces the base movement step for a boss so that slowing, rooting and throwing do not affect
 * it. Each physics step it disposes of any Slow or Rootable component, then applies a jump and
 * walking velocity as the base does, but without the stun, attack or jump-count checks. The throw
 * methods are empty, so no throw force is stored and thrown is never set.
 */
using UnityEngine;

public class BossMotion : Motion {
    protected override void FixedUpdate() {
        // Slow and Rootable are removed every physics step, so these effects are cleared as soon
        // as they are added.
        var slow = GetComponent<Slow>();
        if(slow != null) {
            slow.Dispose();
        }

        var root = GetComponent<Rootable>();
        if(root != null) {
            root.Dispose();
        }

        if(behavior.target.IsDead) { //don't
            return;
        }

        Vector2 velocity = body.velocity;

        if(!thrown) {
            if(jump && behavior.stat.modified.jumpPower > 0) {
                velocity.y = behavior.stat.modified.jumpPower;
                if(jumpEffect) {
                    jumpEffect.Spawn(transform.position);
                }
                // The OnJump message is sent here when the jump velocity is applied, with no
                // jumpCounter update.
                SendMessage("OnJump", SendMessageOptions.DontRequireReceiver);
            }

            jump = false;

            if(state == State.Stand && onGround && velocity.y == 0) { ///< Smooth stop at ground level
                velocity.x = 0;
                if(_walkEffect) { /// remove walk effect if there's any
                    _walkEffect.Recycle();
                    _walkEffect = null;
                }
            }
            else if(state == State.Move) {
                // Unlike the base step, walking continues while the weapon is attacking.
                velocity.x = behavior.stat.modified.speed * (int)direction;
                if(walkEffect && !_walkEffect) { /// if there's no effect but it should be, spawn it
                    _walkEffect = walkEffect.Spawn(transform.position);
                    _walkEffect.transform.localScale = transform.localScale;
                    _walkEffect.transform.parent = transform;
                }
            }
        }

        body.velocity = velocity;
    }

    public override void Throw(Vector2 force) { /// Again, not subject to your whims
    }

    public override void ForceThrow(Vector2 force) {
    }
}
