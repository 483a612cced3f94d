// Stand-in for the Unity engine: Instantiate as a deep copy of the object tree (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot, Transform parent, bool worldStays)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var c = original.CloneAsset();
				c.name = original.name + "(Clone)";
				return c;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			PlayerLoop.suspend++;
			try
			{
				copy = CopyTree(srcGo, map);
				foreach (var kv in map.ToArray())
					if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
				copy.name = srcGo.name + "(Clone)";
				var st = srcGo.transform; var t = copy.transform;
				if (parent == null || worldStays) { t.localPosition = st.position; t.localRotation = st.rotation; t.localScale = st.lossyScale; }
				if (parent != null) t.SetParent(parent, worldStays);
				if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
			}
			finally { PlayerLoop.suspend--; }
			PlayerLoop.Refresh(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
			g.activeSelfF = src.activeSelfF;
			map[src] = g;
			var st = src.transform; var t = g.transform;
			map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			foreach (var c in src.components)
			{
				if (c.destroyed || c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (n is Behaviour b) b.enabledF = ((Behaviour)c).enabledF;
				g.Attach(n);
				map[c] = n;
			}
			foreach (var ch in st.children)
			{
				var cc = CopyTree(ch.gameObject, map).transform;
				cc.parentT = t;
				t.children.Add(cc);
			}
			return g;
		}

		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly HashSet<Type> bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
		static bool FullInspector(Type t) { for (; t != null; t = t.BaseType) if (t.Name == "BaseBehavior" || t.Name == "BaseScriptableObject") return true; return false; }

		// Copies the fields Unity would serialize (all fields of engine types; FullInspector types also keep dictionaries and interfaces).
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			map = map ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool fi = FullInspector(src.GetType());
			for (var t = src.GetType(); t != null && !bases.Contains(t) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, fi)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		// As Unity does for a new script: null serialized fields of serializable classes, arrays and lists get empty values.
		internal static void Defaults(Component c)
		{
			if (c.GetType().Assembly == engine) return;
			bool fi = FullInspector(c.GetType());
			for (var t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var ft = f.FieldType;
					if (f.GetValue(c) != null || !Serialized(f, fi) || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft)) continue;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsClass && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null && (ft.IsDefined(typeof(SerializableAttribute), false) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
						f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		internal static bool Serialized(FieldInfo f, bool fi)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (f.GetCustomAttributes(false).Any(a => a.GetType().Name == "NotSerializedAttribute")) return false;
			if (f.DeclaringType.Assembly == engine) return true;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return fi || UnityType(f.FieldType);
		}
		static bool UnityType(Type t)
		{
			if (t.IsArray) return UnityType(t.GetElementType());
			// Recursing here accepts arrays or lists whose elements are themselves arrays or
			// lists; Unity does not serialize such nested containers, so a clone here copies
			// fields that Unity would leave at their defaults.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return UnityType(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engine
				|| (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsInterface && !t.IsAbstract && !typeof(IEnumerable).IsAssignableFrom(t));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v is Delegate || v is Type) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Assembly == engine)) return v;
			// A plain object reached through two fields stays one shared object in the copy;
			// Unity's serializer writes such references inline, so without SerializeReference each
			// field gets its own copy.
			if (!t.IsValueType && map.TryGetValue(v, out var seen)) return seen;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
				return na;
			}
			if (v is IDictionary d)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in d) nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
				return nd;
			}
			if (v is IList l && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in l) nl.Add(CopyValue(e, map));
				return nl;
			}
			if (v is IEnumerable) return v;
			var n = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
			if (!t.IsValueType) map[v] = n;
			// Every field of a nested plain object is copied unless it has NonSerialized, private
			// ones included; Unity keeps only the public or SerializeField fields of such objects.
			for (var bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
				foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(n, CopyValue(f.GetValue(v), map));
			return n;
		}
	}
}
