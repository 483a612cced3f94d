// Stand-in for the Unity engine: Animator and its controllers, AnimationCurve; parameters and the state last played are kept (see README.md).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }
	public sealed class AnimatorOverrideController : RuntimeAnimatorController
	{
	}

	public struct AnimatorStateInfo
	{
		internal string fullName, shortName;
		internal float time, len;
		public bool IsName(string name) { return name == fullName || name == shortName; }
		public float normalizedTime { get { return len > 0f ? time / len : 0f; } }
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		readonly Dictionary<int, (string full, string shortName, double at)> states = new Dictionary<int, (string, string, double)>();
		readonly List<string> layers = new List<string> { "Base Layer" };
		// Every state passed to Play, in order.
		public readonly List<string> playedStates = new List<string>();
		// Length in seconds the stand-in gives every state (normalizedTime = time in state / this).
		public float stateLength { get; set; } = 1f;
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		T Get<T>(string name) { return parameters.TryGetValue(name, out var v) && v is T t ? t : default(T); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		// A trigger stays set until ResetTrigger (there is no state machine to consume it); GetBool reads it.
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			string shortName = stateName;
			int dot = stateName.LastIndexOf('.');
			if (dot >= 0)
			{
				shortName = stateName.Substring(dot + 1);
				var layerName = stateName.Substring(0, dot);
				if (layer < 0) { layer = layers.IndexOf(layerName); if (layer < 0) { layers.Add(layerName); layer = layers.Count - 1; } }
			}
			if (layer < 0) layer = 0;
			if (float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime)) normalizedTime = 0f;
			states[layer] = (layers[layer] + "." + shortName, shortName, Time.t - normalizedTime * stateLength / Mathf.Max(speed, 0.0001f));
			playedStates.Add(stateName);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (!states.TryGetValue(layerIndex, out var s)) return new AnimatorStateInfo { len = stateLength };
			return new AnimatorStateInfo { fullName = s.full, shortName = s.shortName, time = (float)(Time.t - s.at) * speed, len = stateLength };
		}
		// Host API: an animation event reaching the scripts of this object, as a clip's event would.
		public void FireEvent(string functionName, object parameter = null) { gameObject.SendMessage(functionName, parameter, SendMessageOptions.DontRequireReceiver); }
	}


	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
	}

	[Serializable]
	public sealed class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		// Hermite interpolation between the keys, clamped at both ends.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
