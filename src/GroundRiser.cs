/*
 * Animates an enemy rising out of the ground or sinking into it, with a dirt object shown while it
 * moves. RiseFromGround and Sleep both disable the weapon, motion and target, mark the behavior
 * not ready, spawn the dirt, put renderers on their special layer and tween the sprite between the
 * buried and risen offsets. When a rise ends, WakeUp turns everything back on and clears the dirt;
 * when a sink ends, SleepCallback clears the dirt and calls the given callback, which recycles the
 * object by default. Bounce reuses the rise with a shorter, longer-delayed tween, and the
 * game-over check sinks the object once.
 */
using UnityEngine;
using DaikonForge.Tween;

public class GroundRiser : MonoBehaviour, Bounceable {
    public GameObject dirt;
    public Vector3 dirtPos = new Vector3(0, 0, -9.3f);
    public Vector3 dirtScale = Vector3.one;
    public Vector3 risenPos = Vector3.zero;
    public Vector3 buriedPos = new Vector3(0, -1.5f, 0);
    public float resistanceWhenBounce;
    public float bounceScale = 0.3f;
    /// <summary>
    /// Passed to RiseFromGround as the delay before rising, not as the tween length.
    /// </summary>
    public float bounceDuration = 3;

    public LayerMask excludeWhenBounce = 0;

    public bool raiseOnStart = true;
    public bool sleepOnGameOver = true;
    public bool buriable = true;

    public bool buried { get { return _buried; } }

    DefaultBehavior behavior;
    SetRenderQueue[] queueSetter;
    GameObject _dirt;
    bool _buried = false; /// local state variable; if true, it is restricted from invoking RiseFromGround
    StatModifier resistanceModifier;

    TweenBase _tween;
    /// <summary>
    /// Completion callbacks stored between a tween's start and its end, each cleared once it has
    /// run.
    /// </summary>
    TweenCallback _sleepCallback;
    TweenCallback _wakeCallback;

    void Awake() {
        behavior = GetComponent<DefaultBehavior>();
        queueSetter = GetComponentsInChildren<SetRenderQueue>();
        resistanceModifier = new StatModifier() {
            amount = resistanceWhenBounce,
            stat = StatModifier.Stat.Resistance
        };
    }

    void Start() {
        if(raiseOnStart)
            RiseFromGround(callback: null);
    }

    void Update() {
        if(behavior.ready) { /// weee
            // Sleep sets ready to false, so this branch runs once per game over unless a later
            // rise sets ready again.
            if(sleepOnGameOver && GameController.Instance != null && GameController.Instance.state == GameController.GameState.GameOver) {
                Sleep();
            }
        }
    }

    void OnEnable() {
        if(_tween != null) {
            // Resuming here and pausing in OnDisable keep the tween in step with the object's
            // active state.
            if(_tween.State == TweenState.Paused) _tween.Resume();
        }
    }

    void OnDisable() {
        if(_tween != null) {
            if(_tween.State != TweenState.Stopped) _tween.Pause();
        }
    }

    void OnDestroy() {
        if(_tween != null) { /// killin it softly
            if(_tween.State == TweenState.Started || _tween.State == TweenState.Playing) _tween.Stop();
        }
        if(_dirt != null) _dirt.Recycle();
    }

    void WakeUp(TweenBase sender) {
        behavior.weapon.enabled = true;
        behavior.motion.enabled = true;
        // A zero throw, not subject to the throwable flag, as the motion comes back on.
        behavior.motion.ForceThrow(Vector2.zero);
        behavior.target.enabled = true;
        behavior.ready = true;

        behavior.Include();
        // Undoes the resistance modifier that a non-invulnerable rise adds.
        behavior.stat.RemoveModifier(resistanceModifier);

        _dirt.Recycle();
        _dirt = null;
        _buried = false;
        _tween = null;

        foreach(SetRenderQueue q in queueSetter) { //f-foreach ^////^
            q.RestoreLayer();
        }
    }

    void DestroySelf(TweenBase sender) {
        gameObject.Recycle();
    }

    void SleepCallback(TweenBase sender) {
        _dirt.Recycle();
        _dirt = null;
        _tween = null;

        // The stored callback is read after the dirt is cleared; with none given this recycles the
        // object.
        _sleepCallback(sender);
        _sleepCallback = null;
    }

    void WakeCallback(TweenBase sender) {
        WakeUp(sender);

        /// Optional user callback
        if(_wakeCallback != null) {
            _wakeCallback(sender);
            _wakeCallback = null;
        } 
    }

    public void RiseFromGround(float scale = 1, float duration = 0.5f, float delay = 0.5f, bool isInvul = true, TweenCallback callback = null) {
        behavior.weapon.enabled = false;
        behavior.motion.enabled = false;
        behavior.target.enabled = false;

        behavior.ready = false;

        if(isInvul) behavior.Exclude(); /// default
        else {
            // A non-invulnerable rise, as in Bounce, adds resistance and excludes by
            // excludeWhenBounce instead of fully.
            behavior.stat.AddModifier(resistanceModifier);
            behavior.Exclude(excludeWhenBounce); /// stun target
        }

        // Spawned every call; a dirt still out, as from a sink that a bounce cuts short, is recycled
        // first.
        if(_dirt != null) _dirt.Recycle();
        _dirt = dirt.Spawn();
        _dirt.transform.position = transform.position + dirtPos;
        _dirt.transform.parent = transform;
        _dirt.transform.localScale = dirtScale;
        // Set while rising, so Bounce does nothing until WakeUp clears it.
        _buried = true;

        _wakeCallback = callback;

        if(_tween != null) {
            // An earlier tween still running is stopped so two tweens do not move the sprite at
            // once.
            if(_tween.State == TweenState.Started || _tween.State == TweenState.Playing) _tween.Stop();
        }

        foreach(SetRenderQueue q in queueSetter) { ///< show over the ground / filled hole
            q.SetLayer();
        }

        _tween = behavior.sprite.TweenPosition(true)
            .SetStartValue(buriedPos * scale) //start at buried
            .SetEndValue(risenPos)
            .SetEasing(TweenEasingFunctions.EaseOutQuart) //no bouncing effect
            .SetDuration(duration * scale)
            .SetDelay(delay)
            .SetAutoCleanup(true)
            .OnCompleted(WakeCallback)
            .Play();
    }

    public void Sleep(float duration = 0.5f, float delay = 0.5f, TweenCallback callback = null) { ///< Arise ;D
        behavior.weapon.enabled = false;
        behavior.motion.enabled = false;
        behavior.target.enabled = false;

        behavior.ready = false;
        behavior.Exclude();

        _dirt = dirt.Spawn();
        _dirt.transform.position = transform.position + dirtPos;
        _dirt.transform.parent = transform;
        _dirt.transform.localScale = dirtScale;
        // Cleared while sinking, so Bounce can still interrupt the sink with a rise.
        _buried = false;

        if(callback == null) _sleepCallback = DestroySelf; /// default
        else _sleepCallback = callback;

        if(_tween != null) {
            if(_tween.State == TweenState.Started || _tween.State == TweenState.Playing) _tween.Stop();
        }

        foreach(SetRenderQueue q in queueSetter) { ///< fall behind the ground / filled hole
            q.SetLayer();
        }
        
        _tween = behavior.sprite.TweenPosition(true)
            .SetStartValue(risenPos) //start at risen
            .SetEndValue(buriedPos)
            .SetEasing(TweenEasingFunctions.EaseOutQuart)
            .SetDuration(duration)
            .SetDelay(delay)
            .SetAutoCleanup(true)
            .OnCompleted(SleepCallback)
            .Play();
    }

    public void Bounce() {
        if(buriable && !_buried) {
            RiseFromGround(bounceScale, 0.5f, bounceDuration, false);
        }
    }
}
