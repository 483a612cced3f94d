// Stand-in for DaikonForge Tween: Tween<T>, a value tween with easing (see README.md).
using System;
using DaikonForge.Tween.Interpolation;

namespace DaikonForge.Tween {
	public class Tween<T> : TweenBase<Tween<T>> {
		T start, end;
		bool relative;
		TweenEasingCallback easing = TweenEasingFunctions.Linear;
		Action<T> execute;
		readonly Interpolator<T> interpolator = Interpolators.Get<T>();

		/// <summary>
		/// Obtain always allocates here; the library takes tweens from a pool that Release returns
		/// them to.
		/// </summary>
		public static Tween<T> Obtain() => new Tween<T>();
		public Tween<T> SetStartValue(T v) { start = v; return this; }
		public Tween<T> SetEndValue(T v) { end = v; return this; }
		public Tween<T> SetEndRelative(bool b) { relative = b; return this; }
		public Tween<T> SetEasing(TweenEasingCallback e) { easing = e; return this; }
		public Tween<T> OnExecute(Action<T> a) { execute = a; return this; }

		T End => relative ? interpolator.Add(start, end) : end;
		protected override void Evaluate(float p) => execute?.Invoke(p >= 1f ? End : interpolator.Interpolate(start, End, easing(p)));
		public override void Release() { base.Release(); execute = null; }
	}
}
