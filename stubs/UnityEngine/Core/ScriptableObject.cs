// Stand-in for the Unity engine: ScriptableObject (see README.md).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.Init();
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		internal void Init()
		{
			Messages.Call(this, "Awake");
			Messages.Call(this, "OnEnable");
		}
		internal override Object CloneAsset()
		{
			var c = (ScriptableObject)Activator.CreateInstance(GetType(), true);
			Cloner.CopyFields(this, c, null);
			c.name = name;
			c.Init();
			return c;
		}
	}
}
