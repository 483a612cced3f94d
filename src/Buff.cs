/*
 * A base status effect that lives as a component on a character. On Start it restarts its timer,
 * adds its optional stat modifier and calls the ApplyOnStart hook. Each frame it calls
 * ApplyOnUpdate and counts the timer down. Dispose removes the modifier and destroys the
 * component. Static helpers count or dispose every Buff on a GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Abstract character status effect
/// </summary>
public class Buff : MonoBehaviour {
	public float duration;
	/// <summary>
	/// When set, it is added to the DefaultBehavior on the same GameObject and removed again in
	/// Dispose.
	/// </summary>
	public StatModifier? modifier;
	
	private float _duration;

	public static int GetBuffCount(GameObject target) {
		return target.GetComponents<Buff>().Length;
	}
	
	/// <summary>
	/// Counts distinct runtime types, so two Burning components count as one.
	/// </summary>
	public static int GetUniqueBuffCount(GameObject target) {
		var types = new List<Type>();
		var buffs = target.GetComponents<Buff>();
		
		foreach (var buff in buffs) {
			var type = buff.GetType();
			
			if (!types.Contains(type)) {
				types.Add(type);
			}
		}
		
		return types.Count;
	}
	
	public static void Purge(GameObject target) {
		foreach (var buff in target.GetComponents<Buff>()) {
			buff.Dispose();
		}
	}

	public object source { get; set; }

	private void Start () {
		Reset();
		ApplyModifier();
		ApplyOnStart();
	}

	private void Update () {
		ApplyOnUpdate();
		
		// A duration of zero or less never counts down, so such a buff lasts until Dispose is
		// called.
		if (_duration > 0) {
			_duration -= Time.deltaTime;
			
			if (_duration <= 0) {
				Dispose();
			}
		}
	}
	
	private void ApplyModifier() {
		if (modifier.HasValue) {
			var defaultBehavior = GetComponent<DefaultBehavior>();
			defaultBehavior.stat.AddModifier(modifier.Value);
		}
	}
	
	private void RemoveModifier() {
		if (modifier.HasValue) {
			var defaultBehavior = GetComponent<DefaultBehavior>();
			defaultBehavior.stat.RemoveModifier(modifier.Value);
		}
	}
	
	protected virtual void ApplyOnStart() {
	}
	
	protected virtual void ApplyOnUpdate() {
	}
	
	/// <summary>
	/// Overrides must call base so the modifier is removed and the component is destroyed.
	/// </summary>
	public virtual void Dispose() {
		RemoveModifier();
		Destroy(this);
	}
	
	public virtual void Reset() {
		_duration = duration;
	}
}
