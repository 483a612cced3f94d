// Stand-in for NGUI: EventDelegate, a target's method by name with parameters (see README.md).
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

	const BindingFlags Flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	public bool oneShot;

	public bool isValid {
		get { return target != null && !string.IsNullOrEmpty(methodName); }
	}

	public bool Execute() {
		if (!isValid) return false;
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
}
