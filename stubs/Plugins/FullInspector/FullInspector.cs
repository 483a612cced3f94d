// Stand-in for Full Inspector: its base classes and the NotSerialized attribute (see README.md).
using System;
using UnityEngine;

namespace FullInspector {
	public class BaseBehavior : MonoBehaviour {
		protected virtual void Awake() { }
	}
	public class BaseScriptableObject : ScriptableObject { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class NotSerializedAttribute : Attribute { }
}
