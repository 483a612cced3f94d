/*
 * Skin effect that raises the player's damage stat with two modifiers: a multiplier of 1 plus
 * proportionalIncrease, and a flat addition of staticIncrease. Each modifier is built on first use
 * and then reused, so Remove passes RemoveModifier the same values Apply added.
 */
using UnityEngine;

public class IncreaseAttackEffect : SkinEffect {
  public float proportionalIncrease = 0f;
  public float staticIncrease = 0f;
  
  private StatModifier? _mulModifier = null;
  private StatModifier? _addModifier = null;
  
  private StatModifier mulModifier {
    get {
      if (!_mulModifier.HasValue) {
        _mulModifier = new StatModifier() {
          amount = 1f + proportionalIncrease,
          stat = StatModifier.Stat.Damage,
          func = StatModifier.Func.Mul,
          priority = 10,
        };
      }
      return _mulModifier.Value;
    }
  }
  
  private StatModifier addModifier {
    get {
      if (!_addModifier.HasValue) {
        // Only the multiplier sets priority 10 and a func; this one leaves both at their defaults.
        _addModifier = new StatModifier() {
          amount = staticIncrease,
          stat = StatModifier.Stat.Damage
        };
      }
      return _addModifier.Value;
    }
  }

  public override void Apply(PlayerBehavior player) {
    player.stat.AddModifier(mulModifier);
    player.stat.AddModifier(addModifier);
  }

  public override void Remove(PlayerBehavior player) {
    player.stat.RemoveModifier(mulModifier);
    player.stat.RemoveModifier(addModifier);
  }
  
  public override string GetDescription() {
    string desc = Localization.Get(description);
    // A positive proportional increase fills <value> as a percentage, e.g. 0.25 shows 25;
    // otherwise the flat increase is shown rounded to a whole number.
    if (proportionalIncrease > 0) {
      return desc.Replace(
        "<value>", (proportionalIncrease * 100).ToString("0.#")
      );
    } else {
      return desc.Replace(
        "<value>", staticIncrease.ToString("0")
      );      
    }
  }
}
