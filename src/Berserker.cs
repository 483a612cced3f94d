/*
 * Each frame rebuilds a stat bonus from how far the object's health has fallen below threshold,
 * measured as a fraction of max health or in raw points. The previous modifiers are removed first;
 * then one modifier is added for each nonzero field of bonusPerStep, with amount stepCount times
 * that field and the configured bonusType and priority. The modifiers list records what was added,
 * so the next frame and OnDestroy can remove exactly those.
 */
using UnityEngine;
using System.Collections.Generic;

public class Berserker : MonoBehaviour {

	/// <summary>
	/// Percentage compares CurrentHealth / MaxHealth with threshold, so threshold and step are
	/// fractions there; Absolute compares raw health points.
	/// </summary>
	public enum BerserkMode {
		Percentage,
		Absolute
	}

	public BerserkMode mode;
	public float threshold;
	public float step;
	public CharacterStat bonusPerStep;
	public StatModifier.Func bonusType;
	public int priority;

	private DefaultBehavior behavior;
	/// <summary>
	/// Holds exactly the modifiers the last CreateBuff added to behavior.stat; ClearCurrentBuff
	/// needs it to undo them.
	/// </summary>
	private List<StatModifier> modifiers;

	void Start() {
		behavior = GetComponent<DefaultBehavior>();
		modifiers = new List<StatModifier>();
	}


	/// <summary>
	/// Rebuilding every frame keeps the bonus in step with health, but it removes and re-adds the
	/// modifiers even when the step count has not changed.
	/// </summary>
	void Update() {
		switch (mode) {
		case BerserkMode.Percentage:
			PercentageBerserk();
			break;
		case BerserkMode.Absolute:
			AbsoluteBerserk();
			break;
		}
	}

	/// <summary>
	/// Takes the bonus off the stat so it does not outlive this component.
	/// </summary>
	void OnDestroy() {
		ClearCurrentBuff();
	}

	/// <summary>
	/// A stepCount of zero still adds a modifier for each nonzero field, each with amount zero.
	/// </summary>
	private void CreateBuff(int stepCount) {
		if (bonusPerStep.speed != 0) {
			// Unlike the other ten modifiers, this one leaves stat unset, so it takes the
			// modifier's default stat.
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.speed,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.jumpPower != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.jumpPower,
				stat = StatModifier.Stat.JumpPower,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.health != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.health,
				stat = StatModifier.Stat.Health,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.damage != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.damage,
				stat = StatModifier.Stat.Damage,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.cd != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.cd,
				stat = StatModifier.Stat.CD,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.force != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.force,
				stat = StatModifier.Stat.Force,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.regeneration != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.regeneration,
				stat = StatModifier.Stat.Regeneration,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.dodge != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.dodge,
				stat = StatModifier.Stat.Dodge,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.resistance != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.resistance,
				stat = StatModifier.Stat.Resistance,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.critChance != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.critChance,
				stat = StatModifier.Stat.CritChance,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}

		if (bonusPerStep.critDamage != 0) {
			StatModifier modifier = new StatModifier {
				amount = stepCount * bonusPerStep.critDamage,
				stat = StatModifier.Stat.CritDamage,
				func = bonusType,
				priority = priority
			};
			behavior.stat.AddModifier(modifier);
			modifiers.Add(modifier);
		}
	}

	/// <summary>
	/// Removing and then clearing keeps the list and the stat in step; calling this twice is
	/// harmless because the second call finds an empty list.
	/// </summary>
	void ClearCurrentBuff() {
		foreach (StatModifier modifier in modifiers) {
			behavior.stat.RemoveModifier(modifier);
		}
		modifiers.Clear();
	}

	void PercentageBerserk() {
		float percentage = behavior.target.CurrentHealth / behavior.target.MaxHealth;
		// When health climbs back above the threshold the bonus is cleared and not rebuilt.
		ClearCurrentBuff();
		if (percentage < threshold) {
			// With threshold 0.5, step 0.1 and health at 22%, (0.5 - 0.22) / 0.1 = 2.8 rounds to 3
			// steps.
			int stepCount = Mathf.RoundToInt((threshold - percentage) / step);
			CreateBuff(stepCount);
		}
	}

	void AbsoluteBerserk() {
		float health = behavior.target.CurrentHealth;
		// Clearing before the check makes the buff disappear as soon as health is back at or above
		// threshold.
		ClearCurrentBuff();
		if (health < threshold) {
			// With threshold 100, step 25 and 40 health, (100 - 40) / 25 = 2.4 rounds to 2 steps.
			int stepCount = Mathf.RoundToInt((threshold - health) / step);
			CreateBuff(stepCount);
		}
	}
}
