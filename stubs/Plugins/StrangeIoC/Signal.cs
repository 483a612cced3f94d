// Stand-in for StrangeIoC: signals with zero to two arguments (see README.md).
using System;

namespace strange.extensions.signal.impl {
	public abstract class BaseSignal {
		internal event Action<object[]> dispatched;
		public virtual Type[] GetTypes() => Type.EmptyTypes;
		protected void Raise(params object[] args) => dispatched?.Invoke(args);
	}

	public abstract class BaseSignal<D> : BaseSignal where D : Delegate {
		protected D listener, once;
		public void AddListener(D callback) { listener = (D)Delegate.Combine(listener, callback); }
		/// <summary>
		/// Nothing here sets once, so this always gives null; real StrangeIoC fills it through
		/// AddOnce.
		/// </summary>
		protected D TakeOnce() { var o = once; once = null; return o; }
	}

	public class Signal : BaseSignal<Action> {
		public void Dispatch() { listener?.Invoke(); TakeOnce()?.Invoke(); Raise(); }
	}

	public class Signal<T> : BaseSignal<Action<T>> {
		public override Type[] GetTypes() => new[] { typeof(T) };
		public void Dispatch(T a) { listener?.Invoke(a); TakeOnce()?.Invoke(a); Raise(a); }
	}

	public class Signal<T, U> : BaseSignal<Action<T, U>> {
		public override Type[] GetTypes() => new[] { typeof(T), typeof(U) };
		public void Dispatch(T a, U b) { listener?.Invoke(a, b); TakeOnce()?.Invoke(a, b); Raise(a, b); }
	}
}
