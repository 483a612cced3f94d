// Stand-in for the Unity engine: script messages found by reflection (see README.md).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

		// The most derived method of that name; args = the wanted parameter count (0 or 1), the other count is taken if that is all there is.
		internal static MethodInfo Find(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (cache.TryGetValue(key, out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				MethodInfo other = null;
				foreach (var x in t.GetMethods(Flags))
				{
					if (x.Name != name || x.IsGenericMethodDefinition) continue;
					int n = x.GetParameters().Length;
					if (n == args) { m = x; break; }
					if (n <= 1) other = x;
				}
				m = m ?? other;
			}
			return cache[key] = m;
		}

		// The player loop's per-frame messages of a type: FixedUpdate, Update, LateUpdate.
		internal static readonly string[] loopNames = { "FixedUpdate", "Update", "LateUpdate" };
		static readonly Dictionary<Type, MethodInfo[]> loop = new Dictionary<Type, MethodInfo[]>();
		internal static MethodInfo Loop(Type type, int which)
		{
			if (!loop.TryGetValue(type, out var ms)) loop[type] = ms = Array.ConvertAll(loopNames, n => Find(type, n, 0));
			return ms[which];
		}

		// Calls the message if the target has it; an exception is logged and the caller goes on. Returns whether there was a receiver.
		internal static bool Call(Object target, string name, object arg = null, bool hasArg = false)
		{
			var m = Find(target.GetType(), name, hasArg ? 1 : 0);
			if (m == null) return false;
			if (Invoke(target, m, arg) is System.Collections.IEnumerator e && target is MonoBehaviour mb) Coroutines.Start(mb, e, name);
			return true;
		}
		internal static object Invoke(Object target, MethodInfo m, object arg)
		{
			var ps = m.GetParameters();
			try
			{
				return m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var g in targets)
			{
				if (!g.activeInHierarchy) continue;
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed && Call(c, name, value, value != null)) any = true;
			}
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
