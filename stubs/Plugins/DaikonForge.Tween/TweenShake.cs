// Stand-in for DaikonForge Tween: TweenShake and TweenShakeVector, a shake around a start value (see README.md).
using System;
using UnityEngine;

namespace DaikonForge.Tween {
	public abstract class TweenShakeBase<S> : TweenBase<S> where S : TweenShakeBase<S> {
		protected Vector3 start, magnitude;
		float speed = 10f;
		bool increasing;
		Action<Vector3> execute;

		public S SetStartValue(Vector3 v) { start = v; return (S)this; }
		public S SetShakeSpeed(float s) { speed = s; return (S)this; }
		public S SetIncreasing(bool b) { increasing = b; return (S)this; }
		public S OnExecute(Action<Vector3> a) { execute = a; return (S)this; }
		public S OnComplete(TweenCallback c) => OnCompleted(c);

		static float Noise(float x) => MathF.Sin(x * 1.31f) * 0.6f + MathF.Sin(x * 2.77f + 1.7f) * 0.4f;
		protected override void Evaluate(float p) {
			if (p >= 1f) { execute?.Invoke(start); return; }
			float k = increasing ? p : 1f - p, x = time * speed;
			execute?.Invoke(start + new Vector3(Noise(x) * magnitude.x, Noise(x + 31.7f) * magnitude.y, Noise(x + 57.3f) * magnitude.z) * k);
		}
		public override void Release() { base.Release(); execute = null; }
	}

	public class TweenShake : TweenShakeBase<TweenShake> {
		public static TweenShake Obtain() => new TweenShake();
		public TweenShake SetShakeMagnitude(float m) { magnitude = new Vector3(m, m, m); return this; }
	}

	public class TweenShakeVector : TweenShakeBase<TweenShakeVector> {
		public static TweenShakeVector Obtain() => new TweenShakeVector();
		public TweenShakeVector SetShakeMagnitude(Vector2 m) { magnitude = m; return this; }
	}
}
