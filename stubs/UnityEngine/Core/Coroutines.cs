// Stand-in for the Unity engine: coroutines and Invoke, run by the player loop (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			c.stack.Push(routine);
			all.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (var c in all.ToArray()) if (c.owner == (object)owner && !c.done && match(c)) Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.stack.Clear();
			foreach (var w in all.ToArray()) if (w.wait == c && !w.done) Advance(w);
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Advance(Coroutine c)
		{
			while (true)
			{
				if (c.done) return;
				if (!Object.Alive(c.owner)) { Finish(c); return; }
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator e2) { c.stack.Push(e2); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds ws) c.until = Time.t + ws.seconds;
				if (y is Coroutine w && w.done) continue;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.t >= c.until - 1e-6;
				case Coroutine w: return w.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		// phase: 0 = after Update (yield null, seconds, operations), 1 = after a fixed step, 2 = end of frame.
		internal static void Run(int phase)
		{
			foreach (var c in all.ToArray())
			{
				if (c.done) continue;
				// Only a destroyed owner ends a coroutine here; Unity also stops all of an
				// object's coroutines when the object is deactivated.
				if (!Object.Alive(c.owner)) { Finish(c); continue; }
				bool fixedWait = c.wait is WaitForFixedUpdate, eof = c.wait is WaitForEndOfFrame;
				if (phase == 1 ? fixedWait : phase == 2 ? eof : !fixedWait && !eof && c.frame < Time.frameCount && Ready(c)) Advance(c);
			}
			all.RemoveAll(c => c.done);
		}

		internal static void Clear() { all.Clear(); }
	}

	internal static class Invocations
	{
		class Item { public MonoBehaviour owner; public string method; public double at; public float repeat; public int frame; public bool cancelled; }
		static readonly List<Item> items = new List<Item>();

		internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
		{
			items.Add(new Item { owner = owner, method = method, at = Time.t + time, repeat = repeat, frame = Time.frameCount });
		}
		internal static void Cancel(MonoBehaviour owner, string method)
		{
			foreach (var i in items) if (i.owner == (object)owner && (method == null || i.method == method)) i.cancelled = true;
		}
		internal static void Run()
		{
			foreach (var i in items.ToArray())
			{
				if (i.cancelled || !Object.Alive(i.owner)) { i.cancelled = true; continue; }
				if (Time.t < i.at - 1e-6 || i.frame == Time.frameCount) continue;
				if (i.repeat > 0f) i.at += i.repeat; else i.cancelled = true;
				if (!Messages.Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
			items.RemoveAll(i => i.cancelled);
		}
		internal static void Clear() { items.Clear(); }
	}
}
