// Stand-in for DaikonForge Tween: tween state, timing and callbacks (see README.md).
using System;
using DaikonForge.Tween.Unity;

namespace DaikonForge.Tween {
	public enum TweenState { Stopped, Paused, Started, Playing }
	public enum TweenUpdateType { Update, FixedUpdate }
	public delegate void TweenCallback(TweenBase sender);
	public delegate void UpdateCallback(TweenBase sender);

	public abstract class TweenBase {
		public TweenState State { get; protected set; }
		internal UnityEngine.Object target;
		internal TweenUpdateType updateType;
		protected float duration = 1f, delay, time, wait;
		protected bool autoCleanup;
		protected TweenCallback started, completed;
		TweenState resumeState;

		public TweenBase Play() {
			time = 0; wait = delay; State = TweenState.Started;
			TweenRunner.Add(this);
			Tick(0);
			return this;
		}
		public TweenBase Stop() { State = TweenState.Stopped; TweenRunner.Remove(this); return this; }
		public TweenBase Pause() {
			if (State == TweenState.Started || State == TweenState.Playing) { resumeState = State; State = TweenState.Paused; }
			return this;
		}
		public TweenBase Resume() { if (State == TweenState.Paused) State = resumeState; return this; }
		public TweenBase Rewind() { time = 0; wait = delay; return this; }
		/// <summary>
		/// Release only stops the tween and drops its callbacks in this stub; the library also
		/// returns it to the pool that Obtain draws from.
		/// </summary>
		public virtual void Release() { Stop(); started = completed = null; }

		protected abstract void Evaluate(float p);

		internal void Tick(float dt) {
			if (State == TweenState.Started) {
				if ((wait -= dt) > 0) return;
				dt = Math.Min(dt, -wait);
				State = TweenState.Playing;
				started?.Invoke(this);
			}
			if (State != TweenState.Playing) return;
			time += dt;
			if (time < duration) { Evaluate(time / duration); return; }
			time = duration;
			Evaluate(1f);
			Stop();
			completed?.Invoke(this);
			if (autoCleanup && State == TweenState.Stopped) Release();
		}
	}

	public abstract class TweenBase<S> : TweenBase where S : TweenBase<S> {
		S Me => (S)this;
		public S SetDuration(float d) { duration = d; return Me; }
		public S SetDelay(float d) { delay = d; return Me; }
		public S SetAutoCleanup(bool b) { autoCleanup = b; return Me; }
		public S SetUpdateType(TweenUpdateType u) { updateType = u; return Me; }
		public S OnStarted(TweenCallback c) { started = c; return Me; }
		public S OnCompleted(TweenCallback c) { completed = c; return Me; }
		public new S Play() { base.Play(); return Me; }
		public new S Stop() { base.Stop(); return Me; }
		public new S Rewind() { base.Rewind(); return Me; }
	}
}
