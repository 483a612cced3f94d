// Stand-in for the Unity engine: GameObject (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed partial class GameObject : Object
	{
		// Every GameObject in the scene, in creation order (templates loaded from Resources are not in it).
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfF = true, inScene, keep;
		Transform tr;
		string tagF = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			inScene = !PlayerLoop.buildingTemplate;
			if (inScene) all.Add(this);
			tr = new Transform();
			Attach(tr);
			foreach (var t in components) AddComponent(t);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted, and null becomes Untagged; Unity throws when the tag is not
		/// defined in the Tag Manager.
		/// </summary>
		public string tag { get { return tagF; } set { tagF = value ?? "Untagged"; } }
		/// <summary>
		/// Takes any int; Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfF; } }
		public bool activeInHierarchy { get { return inScene && !destroyed && activeSelfF && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (activeSelfF == value) return;
			activeSelfF = value;
			PlayerLoop.Refresh(this);
		}
		/// <summary>
		/// A plain string comparison; Unity logs an error when the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return tagF == tag; }

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (inScene && c is MonoBehaviour mb) PlayerLoop.behaviours.Add(mb);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			var t = FindType(className);
			if (t == null) { Debug.LogError("AddComponent: no script named " + className); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			var c = (Component)Activator.CreateInstance(type, true);
			Cloner.Defaults(c);
			Attach(c);
			PlayerLoop.Refresh(c);
			return c;
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out var t)) return t;
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
				t = ts.FirstOrDefault(x => x.FullName == name) ?? ts.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x));
				if (t != null) break;
			}
			if (t != null) typeCache[name] = t;
			return t;
		}

		static bool NameIs(Type t, string n) { for (; t != null; t = t.BaseType) if (t.Name == n) return true; return false; }
		internal IEnumerable<Component> Live { get { return components.Where(c => !c.destroyed); } }
		public T GetComponent<T>() { foreach (var c in components) if (!c.destroyed && c is T r) return r; return default(T); }
		public Component GetComponent(Type type) { return Live.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return Live.FirstOrDefault(c => NameIs(c.GetType(), type)); }
		public T[] GetComponents<T>() { return Live.OfType<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return Live.Where(type.IsInstanceOfType).ToArray(); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeSelfF) yield break;
			yield return this;
			foreach (var ch in tr.children.ToArray())
				foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.Live.OfType<T>()).ToArray(); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.Live.Where(type.IsInstanceOfType)).ToArray(); }
		IEnumerable<GameObject> Up(bool includeInactive) { for (var t = tr; t != null; t = t.parentT) if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject; }
		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Up(includeInactive).SelectMany(g => g.Live.OfType<T>()).ToArray(); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(new[] { this }, methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Messages.Send(Tree(false), methodName, parameter, options); }

		static IEnumerable<GameObject> Active { get { return all.Where(g => !g.destroyed && g.activeInHierarchy); } }
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var g in Active.Where(g => g.tr.parentT == null && g.name == parts[0]))
				{
					var t = parts.Length > 1 ? g.tr.Find(parts[1]) : g.tr;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Active.FirstOrDefault(g => g.name == name);
		}
		/// <summary>
		/// An undefined tag just finds nothing here, while Unity throws for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Active.FirstOrDefault(g => g.tagF == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Active.Where(g => g.tagF == tag).ToArray(); }
	}
}
