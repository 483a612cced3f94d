/*
 * Defines the SkinEffect contract and a scene singleton that maps each skin's effectName to a list
 * of effects configured in the inspector. Apply and Remove run every listed effect against a
 * player, and GetDescription joins their texts with line breaks. A skin whose effectName has no
 * entry gets no effects and an empty description. The first instance to wake becomes Instance;
 * later ones only log an error.
 */
using FullInspector;
using UnityEngine;
using System.Text;
using System.Collections.Generic;

[System.Serializable]
public abstract class SkinEffect {
  /// <summary>
  /// IncreaseAttackEffect passes this through Localization.Get before filling in its value.
  /// </summary>
  [SerializeField] protected string description;
  
  public abstract void Apply(PlayerBehavior player);
  public abstract void Remove(PlayerBehavior player);
  public abstract string GetDescription();
}

public class SkinEffectManager : BaseBehavior {
  [SerializeField]
  private Dictionary<string, List<SkinEffect>> skinEffects;
  
  [NotSerialized]
  public static SkinEffectManager Instance { get; private set; }
  
  protected override void Awake() {
    base.Awake();
    if (Instance == null) {
      Instance = this;
    } else {
      Debug.LogError("More than one instance of " + GetType());
    }
  }
  
  public void Apply(PlayerBehavior player, PlayerSkin skin) {
    if (skinEffects.ContainsKey(skin.effectName)) {
      foreach (SkinEffect eff in skinEffects[skin.effectName]) {
        eff.Apply(player);
      }
    }
  }
  
  public void Remove(PlayerBehavior player, PlayerSkin skin) {
    if (skinEffects.ContainsKey(skin.effectName)) {
      foreach (SkinEffect eff in skinEffects[skin.effectName]) {
        eff.Remove(player);
      }
    }
  }
  
  public string GetDescription(PlayerSkin skin) {
    if (skinEffects.ContainsKey(skin.effectName)) {
      StringBuilder builder = new StringBuilder();
      foreach (SkinEffect eff in skinEffects[skin.effectName]) {
        // A line break goes before every description except the first, so no trailing newline is
        // added.
        if (builder.Length > 0) {
          builder.AppendLine();
        }
        builder.Append(eff.GetDescription());
      }
      return builder.ToString();
    }
    return string.Empty;
  }
}
