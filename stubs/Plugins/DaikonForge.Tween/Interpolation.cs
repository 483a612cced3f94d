// Stand-in for DaikonForge Tween: interpolators for the tweened value types (see README.md).
using UnityEngine;

namespace DaikonForge.Tween.Interpolation {
	public abstract class Interpolator<T> {
		public abstract T Add(T a, T b);
		public abstract T Interpolate(T a, T b, float t);
	}
	public class FloatInterpolator : Interpolator<float> {
		public override float Add(float a, float b) => a + b;
		public override float Interpolate(float a, float b, float t) => a + (b - a) * t;
	}
	class Vector3Interpolator : Interpolator<Vector3> {
		public override Vector3 Add(Vector3 a, Vector3 b) => a + b;
		public override Vector3 Interpolate(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
	}
	class ColorInterpolator : Interpolator<Color> {
		public override Color Add(Color a, Color b) => a + b;
		public override Color Interpolate(Color a, Color b, float t) => a + (b - a) * t;
	}
	static class Interpolators {
		/// <summary>
		/// Other types get null here, so interpolating them throws; the library has interpolators
		/// for more value types.
		/// </summary>
		internal static Interpolator<T> Get<T>() => (Interpolator<T>)(typeof(T) == typeof(float) ? new FloatInterpolator()
			: typeof(T) == typeof(Vector3) ? new Vector3Interpolator() : typeof(T) == typeof(Color) ? (object)new ColorInterpolator() : null);
	}
}
