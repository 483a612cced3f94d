/*
 * Puts a zombie into a permanent frenzy a set time after it starts. The frenzy multiplies its
 * speed and cooldown stats, sets the control's reaction scale to frenzyReaction, turns its eye red
 * and speeds up its animation while it attacks. Destroying the component while frenzied undoes
 * every change.
 */
using UnityEngine;

public class Frenzy : MonoBehaviour {
    public float frenzyAfter = 10;
    public float frenzySpeed = 1.5f;
    public float frenzyCd = 0.5f;
    public float frenzyReaction = 0.2f; ///< reaction get lower (!!!)
    public float frenzyAnimation = 2;

    /// local variable
    private bool isFrenzied = false;
    private Zombie zombie;
    private SpriteRenderer eye;
    private GenericZombieControl control;
    /// <summary>
    /// Both modifiers are built once so the same instances can later be removed from the stats.
    /// </summary>
    private StatModifier speedModifier, cdModifier;
    /// <summary>
    /// The control scale and eye color saved by StartFrenzy so StopFrenzy can put them back.
    /// </summary>
    private float originalScale;
    private Color originalColor;

    void Awake() {
        zombie = GetComponent<Zombie>();
        eye = zombie.sprite.Find("eye").GetComponent<SpriteRenderer>();
        control = GetComponent<GenericZombieControl>();
        speedModifier = new StatModifier {
            amount = frenzySpeed, func = StatModifier.Func.Mul, priority = 10,
        };
        cdModifier = new StatModifier {
            amount = frenzyCd, stat = StatModifier.Stat.CD, func = StatModifier.Func.Mul, priority = 10,
        };
    }

    void Start() {
        CoroutineHelper.DoAfter(this, frenzyAfter, () => { //"dawn frenzies" after ...
            StartFrenzy();
        });
    }

    void Update() {
        if(isFrenzied && zombie.weapon.isAttacking) {
            // The faster animation applies only during an attack; at all other times the speed
            // goes back to 1.
            zombie.animator.speed = frenzyAnimation; //...and faster animation! \m/
        }
        else {
            zombie.animator.speed = 1;
        }
    }

    void OnDestroy() {
        if(isFrenzied) StopFrenzy();

        StopAllCoroutines();
    }

    void StartFrenzy() {
        zombie.stat.AddModifier(speedModifier);
        zombie.stat.AddModifier(cdModifier);
        // The original values are saved before they are overwritten, or the restore would bring
        // back the frenzy values.
        originalScale = control.scale;
        control.scale = frenzyReaction;
        originalColor = eye.color;
        eye.color = Color.red;

        isFrenzied = true;
    }

    void StopFrenzy() {
        zombie.stat.RemoveModifier(speedModifier);
        zombie.stat.RemoveModifier(cdModifier);
        control.scale = originalScale;
        eye.color = originalColor;
        isFrenzied = false;
    }
}
