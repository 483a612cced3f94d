// Stand-in for NGUI: EventDelegate, a callback or a target's method by name with parameters (see README.md).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate {
	[Serializable]
	public class Parameter {
		public UnityEngine.Object obj;
		public string field;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field = null) { this.obj = obj; this.field = field; }

		public object value {
			get {
				if (obj == null) return null;
				if (string.IsNullOrEmpty(this.field)) return obj;
				FieldInfo f = obj.GetType().GetField(this.field, Flags);
				if (f != null) return f.GetValue(obj);
				PropertyInfo p = obj.GetType().GetProperty(this.field, Flags);
				return p != null ? p.GetValue(obj, null) : null;
			}
		}
	}

	public delegate void Callback();
	const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	public bool oneShot;
	[NonSerialized] Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	// A callback on a MonoBehaviour lapses with it; other callbacks (lambdas, statics) always run.
	public bool isValid {
		get { return mCallback != null && ReferenceEquals(target, null) || target != null && !string.IsNullOrEmpty(methodName); }
	}

	public void Set(Callback call) {
		mCallback = call;
		target = call == null ? null : call.Target as MonoBehaviour;
		methodName = call == null ? null : call.Method.Name;
	}

	public void Set(MonoBehaviour target, string methodName) {
		mCallback = null;
		this.target = target;
		this.methodName = methodName;
	}

	bool Is(Callback c) {
		return mCallback != null ? mCallback == c : c != null && ReferenceEquals(c.Target, target) && c.Method.Name == methodName;
	}

	public bool Execute() {
		if (!isValid) return false;
		if (mCallback != null) { mCallback(); return true; }
		MethodInfo m = null;
		for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
			m = Array.Find(t.GetMethods(Flags | BindingFlags.DeclaredOnly), x => x.Name == methodName);
		if (m == null) { Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType()); return false; }
		ParameterInfo[] ps = m.GetParameters();
		object[] args = new object[ps.Length];
		for (int i = 0; i < args.Length && parameters != null && i < parameters.Length; i++) {
			object v = parameters[i].value;
			Type pt = ps[i].ParameterType;
			if (v is Component && pt == typeof(GameObject)) v = ((Component)v).gameObject;
			else if (v is GameObject && typeof(Component).IsAssignableFrom(pt)) v = ((GameObject)v).GetComponent(pt);
			args[i] = v;
		}
		m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	public static void Execute(List<EventDelegate> list) {
		if (list == null) return;
		for (int i = 0; i < list.Count; ) {
			EventDelegate d = list[i];
			if (d != null) {
				d.Execute();
				if (i >= list.Count) break;
				if (list[i] != d) continue;
				if (d.oneShot) { list.RemoveAt(i); continue; }
			}
			i++;
		}
	}

	public static bool IsValid(List<EventDelegate> list) {
		return list != null && list.Exists(d => d != null && d.isValid);
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback) {
		list.Clear();
		return Add(list, callback);
	}

	public static void Set(List<EventDelegate> list, EventDelegate del) {
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false) {
		EventDelegate d = list.Find(e => e != null && e.Is(callback));
		if (d != null) return d;
		d = new EventDelegate(callback);
		d.oneShot = oneShot;
		list.Add(d);
		return d;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) {
		if (!list.Contains(ev)) list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback) {
		int i = list == null ? -1 : list.FindIndex(e => e != null && e.Is(callback));
		if (i >= 0) list.RemoveAt(i);
		return i >= 0;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev) {
		return list != null && list.Remove(ev);
	}
}
