// Stand-in for the Unity engine: scenes, built in code by builders the host registers (see README.md).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class SceneBuilder
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<string> names = new List<string>();
		static readonly List<(AsyncOperation op, string name, int frame)> pending = new List<(AsyncOperation, string, int)>();
		internal static string loadedName = "";
		internal static int loadedIndex = -1;

		// Registers the builder of a scene; the build index is the order of registration.
		public static void Register(string name, Action build)
		{
			if (!builders.ContainsKey(name)) names.Add(name);
			builders[name] = build;
		}

		// Runs the action with Awake/OnEnable held back until it is done, as when Unity loads a scene.
		public static void Build(Action build)
		{
			PlayerLoop.suspend++;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { PlayerLoop.suspend--; }
			foreach (var g in GameObject.all.ToArray()) if (g.transform.parentT == null) PlayerLoop.Refresh(g);
		}

		internal static void Request(string name)
		{
			if (PlayerLoop.inFrame) pending.Add((null, name, Time.frameCount));
			else Load(name);
		}
		internal static AsyncOperation RequestAsync(string name)
		{
			var op = new AsyncOperation();
			pending.Add((op, name, Time.frameCount));
			return op;
		}
		internal static void EndOfFrame()
		{
			foreach (var p in pending.ToArray())
			{
				if (p.op == null) { pending.Remove(p); Load(p.name); continue; }
				if (p.frame == Time.frameCount) continue;
				if (!p.op.allowSceneActivation) continue;
				pending.Remove(p);
				Load(p.name);
				p.op.done = true;
			}
		}

		static void Load(string name)
		{
			if (name == null || !builders.TryGetValue(name, out var build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var g in GameObject.all.ToArray())
				if (!g.destroyed && g.transform.parentT == null && !g.keep) PlayerLoop.DestroyNow(g);
			loadedName = name;
			loadedIndex = names.IndexOf(name);
			Build(build);
		}

		internal static void Reset() { pending.Clear(); loadedName = ""; loadedIndex = -1; }
	}
}
