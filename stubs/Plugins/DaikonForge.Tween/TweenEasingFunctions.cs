// Stand-in for DaikonForge Tween: easing curves and the EasingType lookup (see README.md).
using System;
using DaikonForge.Tween.Easing;

namespace DaikonForge.Tween {
	public delegate float TweenEasingCallback(float t);

	public enum EasingType {
		Linear,
		QuadEaseIn, QuadEaseOut, QuadEaseInOut, CubicEaseIn, CubicEaseOut, CubicEaseInOut,
		QuartEaseIn, QuartEaseOut, QuartEaseInOut, QuintEaseIn, QuintEaseOut, QuintEaseInOut,
		SineEaseIn, SineEaseOut, SineEaseInOut, ExpoEaseIn, ExpoEaseOut, ExpoEaseInOut,
		CircEaseIn, CircEaseOut, CircEaseInOut, BackEaseIn, BackEaseOut, BackEaseInOut
	}

	public static class TweenEasingFunctions {
		public static float Linear(float t) => t;
		public static float EaseOutQuad(float t) => Curves.Out(0, t);
		public static float EaseOutCubic(float t) => Curves.Out(1, t);
		public static float EaseOutQuart(float t) => Curves.Out(2, t);
		public static float EaseInCirc(float t) => Curves.In(6, t);
		public static float EaseOutBack(float t) => Curves.Out(7, t);

		public static TweenEasingCallback GetFunction(EasingType type) {
			if (type == EasingType.Linear) return Linear;
			int i = (int)type - 1, f = i / 3;
			return (i % 3) switch { 0 => t => Curves.In(f, t), 1 => t => Curves.Out(f, t), _ => t => Curves.InOut(f, t) };
		}
	}
}

namespace DaikonForge.Tween.Easing {
	public static class Curves {
		static readonly Func<float, float>[] ins = {
			t => t * t, t => t * t * t, t => t * t * t * t, t => t * t * t * t * t,
			t => 1f - MathF.Cos(t * MathF.PI / 2f), t => (MathF.Pow(2f, 10f * t) - 1f) / 1023f,
			t => 1f - MathF.Sqrt(1f - t * t), t => t * t * (2.70158f * t - 1.70158f)
		};
		public static float In(int family, float t) => ins[family](t);
		public static float Out(int family, float t) => 1f - ins[family](1f - t);
		public static float InOut(int family, float t) => t < 0.5f ? ins[family](2f * t) / 2f : 1f - ins[family](2f - 2f * t) / 2f;
	}
}
