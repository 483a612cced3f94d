/*
 * Speeds up an object at night by multiplying its speed and cooldown stats by rageMultiplier, and
 * removes the bonus by day. It matches the current time of day on Start, then follows the day
 * controller's night and day events until it is destroyed.
 */
using UnityEngine;

public class NightRage : MonoBehaviour {
    public float rageMultiplier;

    /// <summary>
    /// Guards against adding or removing the same modifiers twice when the same event repeats.
    /// </summary>
    bool isRage;
    DefaultBehavior behavior;

    StatModifier speedModifier, cdModifier;

    void Awake() {
        behavior = GetComponent<DefaultBehavior>();

        speedModifier = new StatModifier {
            amount = rageMultiplier,
            func = StatModifier.Func.Mul,
            priority = 10,
        };
        cdModifier = new StatModifier {
            amount = rageMultiplier,
            stat = StatModifier.Stat.CD,
            func = StatModifier.Func.Mul,
            priority = 10,
        };
    }

    void Start() {
        if(DayTimeController.Instance.State == DayTimeController.DayState.Day) {
            // The current state is applied at once, with a transition time of 0, before the
            // listeners are added.
            OnDay(0);
        }
        else {
            OnNight(0);
        }
        DayTimeController.Instance.AddListener(OnNight, OnDay);
    }

    void OnNight(float transTime) {
        if(!isRage) {
            isRage = true;
            behavior.stat.AddModifier(speedModifier);
            behavior.stat.AddModifier(cdModifier);
        }
    }

    void OnDay(float transTime) {
        if(isRage) {
            isRage = false;
            behavior.stat.RemoveModifier(speedModifier);
            behavior.stat.RemoveModifier(cdModifier);
        }
    }

    void OnDestroy() {
        // Unsubscribes so the day controller keeps no handlers for this destroyed component.
        DayTimeController.Instance.RemoveListener(OnNight, OnDay);
    }
}
