/*
 * Moves a 2D character by writing its rigidbody velocity each physics step from intents set by
 * other code. Move, Stand, Jump and Throw only record a state, direction, jump flag or throw
 * force; FixedUpdate applies them, while rooting or stunning cancels them and a throw pauses
 * normal steering for a time. Ground contact comes from a child GroundChecker and resets the jump
 * count so that multi-jumps are limited by maxJump.
 */
using System;
using UnityEngine;

public class Motion : MonoBehaviour {
    public enum State {
        Stand,
        Move,
    }

    public enum Direction {
        /// <summary>
        /// The values are used as signs: velocity.x is speed times 1 or -1.
        /// </summary>
        Right = 1,
        Left = -1,
    }

    public int maxJump = 1;

    protected DefaultBehavior behavior;
    protected GroundChecker groundCheck;
    protected GameObject _walkEffect;
    protected bool jump;
    /// <summary>
    /// True for a time after a throw impulse, during which FixedUpdate leaves the velocity to
    /// physics.
    /// </summary>
    protected bool thrown;
    protected Vector2 throwForce;

    public GameObject walkEffect;
    public GameObject jumpEffect;

    public bool throwable;
    public LayerMask realGround;

    System.Action onJump;

    public Rigidbody2D body { get; protected set; }
    public bool onGround { get {
            if(groundCheck == null) {
                // Without a GroundChecker the object always counts as grounded.
                return true;
            }
            // At least one hit must be on a realGround layer, so touching other layers does not
            // count.
            return groundCheck.onGround && groundCheck.CheckLayer(realGround);
        } }
    public State state { get; protected set; }
    public Direction direction { get; protected set; }
    public int jumpCounter { get; protected set; }

    protected virtual void Awake() {
        behavior = GetComponent<DefaultBehavior>();
        groundCheck = this.GetComponentInChildren<GroundChecker>();
        body = rigidbody2D;
        jump = false;
        thrown = false;
        state = State.Stand;
        direction = Direction.Right;
        throwForce = Vector2.zero;
        jumpCounter = 0;
    }

    protected virtual void Update() {
        if(onGround) {
            // The count resets only when not moving upward, so the frame of a jump does not reset
            // it.
            if(velocity.y <= 0) {
                jumpCounter = 0;
            }
        }
    }

    protected virtual void FixedUpdate() {
        /// Rootable :: Give Cabbages more fun by immobilizing players, scarecrows or whomsoever when they step in
        if(GetComponent<Rootable>()) { /// same shit, different day
            // While rooted, all intents are cleared and the step returns before any velocity is
            // written.
            jump = false;
            state = State.Stand;
            throwForce = Vector2.zero;
            return;
        }

        if(throwForce.sqrMagnitude > 0) {
            body.AddForce(throwForce, ForceMode2D.Impulse);
            thrown = true;
            // The pause lasts one second per 60 units of force, e.g. a force of magnitude 30 gives
            // 0.5 seconds.
            float duration = throwForce.magnitude / 60f;
            CoroutineHelper.DoAfter(this, duration, () => { thrown = false; });
            throwForce = Vector2.zero;
        }
        
        // Placed after the throw so a dead body can still be thrown.
        if(behavior.target.IsDead) { //don't
            return;
        }

        Vector2 velocity = body.velocity;

        if(!thrown) {
            if(GetComponent<Stun>()) { /// look away
                jump = false;
                state = State.Stand;
            }

            if(jump && behavior.stat.modified.jumpPower > 0) {
                velocity.y = behavior.stat.modified.jumpPower;
                if(jumpEffect) {
                    jumpEffect.Spawn(transform.position);
                }
                jumpCounter++;
            }

            jump = false;

            // Stopping happens only on the ground with no vertical speed, so a character in the
            // air keeps its horizontal momentum.
            if(state == State.Stand && onGround && velocity.y == 0) { ///< Smooth stop at ground level
                velocity.x = 0;
                if(_walkEffect) { /// remove walk effect if there's any
                    _walkEffect.Recycle();
                    _walkEffect = null;
                }
            }
            else if(state == State.Move && !behavior.weapon.isAttacking) {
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

    void InvokeOnJump() {
        if(onJump != null) onJump();
    }

    public virtual void Move(Direction newDir) {
        state = State.Move;
        // behavior.Move is called only when the direction changes, not on every Move call.
        bool notify = (newDir != direction);
        direction = newDir;
        if(notify) { /// fix for abominable duped walk effect issue
            behavior.Move();
        }
    }

    public virtual void Stand() {
        state = State.Stand;
    }

    public virtual void ForceStand() {
        state = State.Stand;
        Vector2 velocity = body.velocity;
        velocity.x = 0;
        body.velocity = velocity;
    }

    public virtual void Jump() {
        if(CanJump) {
            ForceJump();
        }
    }

    /// <summary>
    /// Skips the CanJump check; it raises the jump flag and notifies both listeners and OnJump
    /// receivers.
    /// </summary>
    public virtual void ForceJump() {
        jump = true;
        InvokeOnJump();
        SendMessage("OnJump", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Throw(Vector2 force) {
        // Ignored unless throwable; ForceThrow stores the force regardless.
        if(throwable) throwForce = force;
    }

    public virtual void ForceThrow(Vector2 force) {
        throwForce = force;
    }

    /// CUSTOM
    public void AddListener(System.Action listener) {
        onJump += listener;
    }

    public void RemoveListener(System.Action listener) {
        onJump -= listener;
    }

    public virtual bool CanJump { get {
            // A pending jump blocks another, and maxJump 2 allows one extra jump in the air.
            return !jump && jumpCounter < maxJump;
        } }

    public Vector2 velocity {
        get {
            return body.velocity;
        }
        set {
            body.velocity = value;
        }
    }
}
