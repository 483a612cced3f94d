// Stand-in for DaikonForge Tween: the hidden runner that advances playing tweens every frame (see README.md).
using System.Collections.Generic;
using UnityEngine;

namespace DaikonForge.Tween.Unity {
	public class TweenRunner : MonoBehaviour {
		static TweenRunner instance;
		static readonly List<TweenBase> tweens = new List<TweenBase>();

		internal static void Add(TweenBase t) {
			if (!tweens.Contains(t)) tweens.Add(t);
			if (instance != null) return;
			var go = new GameObject("DaikonForge.Tween") { hideFlags = HideFlags.HideAndDontSave };
			DontDestroyOnLoad(go);
			instance = go.AddComponent<TweenRunner>();
		}
		internal static void Remove(TweenBase t) => tweens.Remove(t);

		static void Run(TweenUpdateType type, float dt) {
			foreach (var t in tweens.ToArray()) {
				if (t.updateType != type || !tweens.Contains(t)) continue;
				if (t.target is not null && t.target == null) t.Stop();
				else t.Tick(dt);
			}
		}
		void Update() => Run(TweenUpdateType.Update, Time.deltaTime);
		void FixedUpdate() => Run(TweenUpdateType.FixedUpdate, Time.fixedDeltaTime);
		void OnDestroy() { if (instance == this) tweens.Clear(); }
	}
}
