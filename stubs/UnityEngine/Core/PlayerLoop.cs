// Stand-in for the Unity engine: the player loop the host drives frame by frame (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static int suspend;
		internal static bool buildingTemplate, inFrame;
		static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();

		// One frame: Start, FixedUpdate + physics step(s), Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, destroys, scene loads.
		public static void Step()
		{
			inFrame = true;
			try
			{
				Time.frameCount++;
				// Each frame advances time by exactly fixedDeltaTime, scaled by timeScale, unlike
				// Unity, where deltaTime is the measured frame time. With the default 0.02 and
				// timeScale 1, one fixed step runs per frame. With timeScale 0.5, Time.t grows by
				// 0.01 per frame, so the fixed loop below runs on every second frame.
				float dt = Time.fixedDeltaTime;
				Time.unscaledDeltaTime = dt;
				Time.ut += dt;
				Time.deltaTime = dt * Time.timeScale;
				Time.t += Time.deltaTime;
				Input.BeginFrame();
				RunStarts();
				while (Time.ft + Time.fixedDeltaTime <= Time.t + 1e-6)
				{
					Time.ft += Time.fixedDeltaTime;
					float saved = Time.deltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					Each(0);
					try { Physics2D.Step(Time.fixedDeltaTime); } catch (Exception e) { Debug.LogException(e); }
					Coroutines.Run(1);
					Time.deltaTime = saved;
				}
				RunStarts();
				Each(1);
				ParticleSystem.StepAll(Time.deltaTime);
				Invocations.Run();
				Coroutines.Run(0);
				Each(2);
				Coroutines.Run(2);
				foreach (var d in doomed.ToArray())
					if (d.at <= Time.t + 1e-6) { doomed.Remove(d); DestroyNow(d.obj); }
				behaviours.RemoveAll(b => b.destroyed);
				SceneBuilder.EndOfFrame();
			}
			finally { inFrame = false; }
		}
		public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static void RunSeconds(float seconds)
		{
			double end = Time.ut + seconds - 1e-6;
			while (Time.ut < end) Step();
		}
		public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
			return condition();
		}
		public static void Focus(bool focused) { Broadcast("OnApplicationFocus", focused); }

		// Destroys every object and clears time, input, coroutines, invokes and the log (scene builders stay registered).
		public static void Reset()
		{
			// What an OnDestroy creates on the way (a lazy singleton) goes too.
			for (int i = 0; i < 3; i++)
				foreach (var g in GameObject.all.ToArray()) if (g.transform.parentT == null) DestroyNow(g);
			GameObject.all.Clear();
			behaviours.Clear();
			doomed.Clear();
			Coroutines.Clear();
			Invocations.Clear();
			suspend = 0;
			buildingTemplate = false;
			Time.Reset();
			Random.InitState(0);
			Physics2D.Reset();
			ParticleSystem.playing.Clear();
			Input.Reset();
			SceneBuilder.Reset();
			Resources.Reset();
			Debug.history.Clear();
		}

		static void Broadcast(string message, object arg)
		{
			foreach (var b in behaviours.ToArray())
				if (!b.destroyed && b.go.activeInHierarchy) Messages.Call(b, message, arg, arg != null);
		}
		static void Each(int which)
		{
			foreach (var b in behaviours.ToArray())
				if (b.live && b.started && !b.destroyed && Messages.Loop(b.GetType(), which) is var m && m != null) Messages.Invoke(b, m, null);
		}
		static void RunStarts()
		{
			foreach (var b in behaviours.ToArray())
				if (b.live && !b.started && !b.destroyed) { b.started = true; Messages.Call(b, "Start"); }
		}

		// Brings the messages of the object (and its children) in line with its active/enabled state: Awake, OnEnable, OnDisable; none once it is being destroyed.
		internal static void Refresh(GameObject go)
		{
			if (suspend > 0 || go == null || !go.inScene) return;
			foreach (var c in go.components.ToArray()) Refresh(c);
			foreach (var ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
		}
		internal static void Refresh(Component c)
		{
			if (suspend > 0 || !(c is Behaviour b) || b.destroyed || b.dying || b.go == null || !b.go.inScene) return;
			bool act = b.go.activeInHierarchy;
			if (act && !b.awoken)
			{
				b.awoken = true;
				if (b is MonoBehaviour) Messages.Call(b, "Awake");
				if (b.destroyed) return;
				act = b.go.activeInHierarchy;
			}
			bool on = act && b.enabledF && b.awoken;
			if (on != b.live)
			{
				b.live = on;
				if (b is MonoBehaviour) Messages.Call(b, on ? "OnEnable" : "OnDisable");
				else b.LiveChanged();
			}
			if (!act && b is MonoBehaviour mb) Coroutines.Stop(mb, x => true);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			int i = doomed.FindIndex(d => d.obj == (object)obj);
			if (i < 0) doomed.Add((obj, Time.t + t));
			else if (Time.t + t < doomed[i].at) doomed[i] = (obj, Time.t + t);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject g)
			{
				var tree = g.Tree(true).ToList();
				var bs = tree.SelectMany(x => x.components).OfType<Behaviour>().ToList();
				foreach (var b in bs) b.dying = true;
				foreach (var b in bs) if (b.live && !b.destroyed) { b.live = false; if (b is MonoBehaviour) Messages.Call(b, "OnDisable"); else b.LiveChanged(); }
				foreach (var b in bs) if (b.awoken && b is MonoBehaviour && !b.destroyed) { b.awoken = false; Messages.Call(b, "OnDestroy"); }
				if (g.destroyed) return;
				g.transform.parentT?.children.Remove(g.transform);
				g.transform.parentT = null;
				foreach (var x in g.Tree(true).ToList())
				{
					x.destroyed = true;
					foreach (var c in x.components) c.destroyed = true;
					GameObject.all.Remove(x);
				}
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is Behaviour b)
				{
					b.dying = true;
					if (b.live) { b.live = false; if (b is MonoBehaviour) Messages.Call(b, "OnDisable"); else b.LiveChanged(); }
					if (b.awoken && b is MonoBehaviour) { b.awoken = false; Messages.Call(b, "OnDestroy"); }
				}
				c.destroyed = true;
				c.go?.components.Remove(c);
			}
			else obj.destroyed = true;
		}
	}
}
