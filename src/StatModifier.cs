using System;

// A change to one stat: added, multiplied or replacing it. Modifiers apply in rising priority,
// so a Rep with the highest priority decides the value. Equal fields make equal modifiers.
[Serializable]
public struct StatModifier {
	public enum Stat { Speed, JumpPower, Health, Damage, CD, Force, Regeneration, Dodge, Resistance, CritChance, CritDamage }
	public enum Func { Add, Mul, Rep }

	public float amount;
	public Stat stat;
	public Func func;
	public int priority;

	public float Apply(float value) {
		return func == Func.Add ? value + amount : func == Func.Mul ? value * amount : amount;
	}
}
