// Stand-in for the Unity engine: Resources, read from UNITY_RESOURCES_PATH (default <app>/Resources) (see README.md).
// One file an asset; <path> is the Resources path with '/' (file lookup ignores case):
//  <path>.txt|.bytes|.xml|.csv: a TextAsset. <path>.json: a TextAsset too unless it holds an object with a "type" member:
//  {"type":"GameObject","name","tag","layer","active","position":[x,y,z],"rotation":[euler],"scale","components":[..],"children":[..]}
//   is a prefab: an inactive template outside the scene (Instantiate copies it in). A component is {"type":"Class", member: value..};
//   a child is the same form; {"prefab":"path", ..} in its place copies that prefab (its own entries then override).
//  {"type":"<ScriptableObject or engine class>", member: value..} is any other asset, e.g. {"type":"AudioClip","length":2}.
//  Members: fields (private too) or properties with a setter. Values: numbers, strings, bools, null, enums by name;
//   [x,y(,z,w)] for vectors, Quaternion (euler, or x,y,z,w), Rect [x,y,w,h], Color [r,g,b(,a)] or "#RRGGBB(AA)"; arrays/lists as arrays;
//   dictionaries and plain objects as objects ("$type" picks the class); an asset as "path" or {"$asset":"path"} (an inline
//   {"type":..} object works too); {"$ref":"child/path","type":"Comp"} an object or component in the same prefab ("" = the root).
//  A requested art type (Sprite, AudioClip, Texture2D, Material, controllers..) with no file loads as an empty asset of that name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		byte[] data = new byte[0];
		public TextAsset() { }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> files = new Dictionary<string, Object>();
		static readonly Dictionary<(string, Type), Object> blanks = new Dictionary<(string, Type), Object>();
		static readonly string[] textExt = { ".txt", ".json", ".bytes", ".xml", ".csv" };
		static string Root { get { var v = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH"); return string.IsNullOrEmpty(v) ? Path.Combine(AppContext.BaseDirectory, "Resources") : v; } }
		internal static void Reset() { files.Clear(); blanks.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance ?? typeof(Object);
			var o = Main(path, type == typeof(TextAsset));
			if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) o = g.GetComponent(type);
			if (type.IsInstanceOfType(o)) return o;
			// For an engine art type with no file, the call returns a cached empty asset named
			// after the path, unlike Unity, which returns null for a path that is not found.
			if (!Blank(type)) return null;
			if (!blanks.TryGetValue((path, type), out var b) || !Object.Alive(b))
			{
				blanks[(path, type)] = b = (Object)Activator.CreateInstance(type, true);
				b.name = Path.GetFileName(path);
			}
			return b;
		}
		static bool Blank(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && t != typeof(Object) && !t.IsAbstract && !typeof(GameObject).IsAssignableFrom(t)
				&& !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(TextAsset);
		}

		static Object Main(string path, bool asText)
		{
			string key = (asText ? "text:" : "") + path;
			if (files.TryGetValue(key, out var o) && Object.Alive(o)) return o;
			var file = Locate(path);
			if (file == null) return null;
			var name = Path.GetFileName(path);
			if (!asText && file.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
			{
				using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				{
					var e = doc.RootElement;
					if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("type", out _))
						return Build(e, name, x => files[key] = x);
				}
			}
			return files[key] = new TextAsset(File.ReadAllBytes(file)) { name = name };
		}

		static string Locate(string path)
		{
			var dir = Root;
			var parts = path.Replace('\\', '/').Trim('/').Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				dir = Directory.GetDirectories(dir).FirstOrDefault(d => Path.GetFileName(d) == parts[i])
					?? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			if (!Directory.Exists(dir)) return null;
			var last = parts[parts.Length - 1];
			var all = Directory.GetFiles(dir);
			foreach (var cmp in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
				foreach (var ext in textExt)
				{
					var f = all.FirstOrDefault(x => string.Equals(Path.GetFileName(x), last + ext, cmp));
					if (f != null) return f;
				}
			return null;
		}

		/// <summary>
		/// No assets are freed and the returned operation is already done, unlike Unity, which
		/// unloads unreferenced assets in the background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

		// ---- building assets from their descriptions ----
		class Ctx { public GameObject root; public readonly List<Action> late = new List<Action>(); }

		static Object Build(JsonElement e, string name, Action<Object> made)
		{
			var typeName = e.GetProperty("type").GetString();
			if (typeName == "GameObject")
			{
				bool was = PlayerLoop.buildingTemplate;
				PlayerLoop.buildingTemplate = true;
				try
				{
					var ctx = new Ctx();
					var g = MakeGO(e, ctx, name, made);
					foreach (var a in ctx.late) a();
					return g;
				}
				finally { PlayerLoop.buildingTemplate = was; }
			}
			var t = GameObject.FindType(typeName);
			if (t == null || !typeof(Object).IsAssignableFrom(t)) { Debug.LogError("Resources: unknown asset type " + typeName); return null; }
			var o = (Object)Activator.CreateInstance(t, true);
			o.name = name;
			made?.Invoke(o);
			SetMembers(o, e, null, null);
			(o as ScriptableObject)?.Init();
			return o;
		}

		static GameObject MakeGO(JsonElement e, Ctx ctx, string name, Action<Object> made)
		{
			GameObject g;
			if (e.TryGetProperty("prefab", out var pf))
			{
				var src = Load<GameObject>(pf.GetString());
				if (src == null) { Debug.LogError("Resources: no prefab " + pf.GetString()); src = new GameObject(); }
				g = (GameObject)Cloner.Instantiate(src, null, null, null, false);
				g.name = src.name;
			}
			else g = new GameObject(name ?? "GameObject");
			if (ctx.root == null) { ctx.root = g; made?.Invoke(g); }
			if (e.TryGetProperty("name", out var v)) g.name = v.GetString();
			if (e.TryGetProperty("tag", out v)) g.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) g.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
			if (e.TryGetProperty("active", out v)) g.activeSelfF = v.GetBoolean();
			if (e.TryGetProperty("position", out v)) g.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), ctx);
			if (e.TryGetProperty("rotation", out v)) g.transform.localRotation = (Quaternion)Convert(v, typeof(Quaternion), ctx);
			if (e.TryGetProperty("scale", out v)) g.transform.localScale = (Vector3)Convert(v, typeof(Vector3), ctx);
			if (e.TryGetProperty("components", out v))
			{
				var claimed = new HashSet<Component>();
				foreach (var ce in v.EnumerateArray())
				{
					var tn = ce.GetProperty("type").GetString();
					var t = GameObject.FindType(tn);
					if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError("Resources: unknown component " + tn); continue; }
					var c = g.components.FirstOrDefault(x => x.GetType() == t && !claimed.Contains(x)) ?? g.AddComponent(t);
					claimed.Add(c);
					ctx.late.Add(() => SetMembers(c, ce, ctx, null));
				}
			}
			if (e.TryGetProperty("children", out v))
				foreach (var ch in v.EnumerateArray())
					MakeGO(ch, ctx, null, null).transform.SetParent(g.transform, false);
			return g;
		}

		static MemberInfo Member(Type t, string name)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var bt = t; bt != null; bt = bt.BaseType)
			{
				var fi = bt.GetField(name, f) ?? bt.GetField("<" + name + ">k__BackingField", f);
				if (fi != null) return fi;
				var p = bt.GetProperty(name, f);
				if (p != null && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}

		static void SetMembers(object o, JsonElement e, Ctx ctx, HashSet<string> skip)
		{
			foreach (var p in e.EnumerateObject())
			{
				if (p.Name == "type" || p.Name == "$type" || (skip != null && skip.Contains(p.Name))) continue;
				var m = Member(o.GetType(), p.Name);
				try
				{
					if (m is FieldInfo fi) fi.SetValue(o, Convert(p.Value, fi.FieldType, ctx));
					else if (m is PropertyInfo pi) pi.SetValue(o, Convert(p.Value, pi.PropertyType, ctx));
					else Debug.LogWarning("Resources: " + o.GetType().Name + " has no member " + p.Name);
				}
				catch (Exception ex) when (!(ex is TargetInvocationException)) { Debug.LogError("Resources: " + o.GetType().Name + "." + p.Name + ": " + ex.Message); }
			}
		}

		static float[] Floats(JsonElement v) { return v.EnumerateArray().Select(x => x.GetSingle()).ToArray(); }
		static float At(float[] a, int i, float def = 0f) { return i < a.Length ? a[i] : def; }

		static object Convert(JsonElement v, Type t, Ctx ctx)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			t = Nullable.GetUnderlyingType(t) ?? t;
			if (t == typeof(object))
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Number ? v.GetDouble() : v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False ? (object)v.GetBoolean() : v.GetRawText();
			if (typeof(Object).IsAssignableFrom(t) || (t.IsInterface && (v.ValueKind == JsonValueKind.String || v.ValueKind == JsonValueKind.Object && IsAssetRef(v))))
				return ObjectRef(v, typeof(Object).IsAssignableFrom(t) ? t : typeof(Object), ctx);
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			if (t.IsPrimitive || t == typeof(decimal))
				return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? (object)v.GetString() : v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
			if (t == typeof(LayerMask)) return (LayerMask)v.GetInt32();
			if (t == typeof(Color) || t == typeof(Color32))
			{
				Color c;
				if (v.ValueKind == JsonValueKind.String) { var s = v.GetString().TrimStart('#'); var a = s.Length >= 8 ? System.Convert.ToByte(s.Substring(6, 2), 16) : 255; c = new Color32(System.Convert.ToByte(s.Substring(0, 2), 16), System.Convert.ToByte(s.Substring(2, 2), 16), System.Convert.ToByte(s.Substring(4, 2), 16), (byte)a); }
				else { var f = Floats(v); c = new Color(At(f, 0), At(f, 1), At(f, 2), At(f, 3, 1f)); }
				return t == typeof(Color) ? (object)c : (Color32)c;
			}
			if (t == typeof(Vector2)) { var f = Floats(v); return new Vector2(At(f, 0), At(f, 1)); }
			if (t == typeof(Vector3)) { var f = Floats(v); return new Vector3(At(f, 0), At(f, 1), At(f, 2)); }
			if (t == typeof(Vector4)) { var f = Floats(v); return new Vector4(At(f, 0), At(f, 1), At(f, 2), At(f, 3)); }
			if (t == typeof(Rect)) { var f = Floats(v); return new Rect(At(f, 0), At(f, 1), At(f, 2), At(f, 3)); }
			if (t == typeof(Quaternion)) { var f = Floats(v); return f.Length == 4 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(At(f, 0), At(f, 1), At(f, 2)); }
			if (t.IsArray)
			{
				var items = v.EnumerateArray().Select(x => Convert(x, t.GetElementType(), ctx)).ToArray();
				var arr = Array.CreateInstance(t.GetElementType(), items.Length);
				Array.Copy(items, arr, items.Length);
				return arr;
			}
			var gl = t.GetInterfaces().Concat(new[] { t }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
			if (gl != null)
			{
				var args = gl.GetGenericArguments();
				var d = (IDictionary)Activator.CreateInstance(t.IsInterface ? typeof(Dictionary<,>).MakeGenericType(args) : t);
				foreach (var p in v.EnumerateObject())
					d[args[0] == typeof(string) ? p.Name : args[0].IsEnum ? Enum.Parse(args[0], p.Name, true) : System.Convert.ChangeType(p.Name, args[0], System.Globalization.CultureInfo.InvariantCulture)] = Convert(p.Value, args[1], ctx);
				return d;
			}
			gl = t.GetInterfaces().Concat(new[] { t }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>));
			if (gl != null)
			{
				var l = (IList)Activator.CreateInstance(t.IsInterface ? typeof(List<>).MakeGenericType(gl.GetGenericArguments()) : t);
				foreach (var x in v.EnumerateArray()) l.Add(Convert(x, gl.GetGenericArguments()[0], ctx));
				return l;
			}
			var ct = v.TryGetProperty("$type", out var tp) ? GameObject.FindType(tp.GetString()) ?? t : t;
			var o = ct.IsValueType || ct.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ct) : Activator.CreateInstance(ct, true);
			SetMembers(o, v, ctx, null);
			return o;
		}

		static bool IsAssetRef(JsonElement v) { return v.TryGetProperty("$asset", out _) || v.TryGetProperty("$ref", out _) || v.TryGetProperty("type", out _); }

		static object ObjectRef(JsonElement v, Type t, Ctx ctx)
		{
			if (v.ValueKind == JsonValueKind.String) return Load(v.GetString(), t);
			if (v.TryGetProperty("$asset", out var a)) return Load(a.GetString(), t);
			if (v.TryGetProperty("$ref", out var r))
			{
				var path = r.GetString();
				var tr = path == "" || path == "." ? ctx?.root.transform : ctx?.root.transform.Find(path);
				if (tr == null) { Debug.LogError("Resources: no object " + path + " in the prefab"); return null; }
				var ct = v.TryGetProperty("type", out var ty) ? GameObject.FindType(ty.GetString()) : t;
				if (ct == typeof(GameObject) || ct == typeof(Object)) return tr.gameObject;
				return tr.gameObject.GetComponent(ct);
			}
			return Build(v, v.TryGetProperty("name", out var n) ? n.GetString() : "", null);
		}
	}
}
