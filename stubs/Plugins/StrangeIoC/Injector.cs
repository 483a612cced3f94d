// Stand-in for StrangeIoC: the [Inject] attribute and the injection binder (see README.md).
using System;
using System.Collections.Generic;
using System.Reflection;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class InjectAttribute : Attribute {
	public object name;
	public InjectAttribute() { }
	public InjectAttribute(object name) { this.name = name; }
}

namespace strange.extensions.injector.impl {
	public class InjectionBinding {
		internal readonly Type type;
		internal Type concrete;
		internal object name, value;
		internal bool hasValue, singleton, injected;
		internal InjectionBinding(Type type) { this.type = concrete = type; }
		public InjectionBinding To<T>() { concrete = typeof(T); return this; }
		public InjectionBinding ToValue(object o) { value = o; hasValue = true; injected = false; return this; }
		public InjectionBinding ToSingleton() { singleton = true; return this; }
		public InjectionBinding ToName(object n) { name = n; return this; }
	}

	public class InjectionBinder {
		readonly List<InjectionBinding> bindings = new List<InjectionBinding>();
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

		public InjectionBinding Bind<T>() => Bind(typeof(T));
		public InjectionBinding Bind(Type t) { var b = new InjectionBinding(t); bindings.Add(b); return b; }
		internal void Remove(InjectionBinding b) => bindings.Remove(b);
		public InjectionBinding GetBinding(Type t, object name = null) => bindings.FindLast(b => b.type == t && Equals(b.name, name));

		public T GetInstance<T>(object name = null) => (T)GetInstance(typeof(T), name);
		public object GetInstance(Type t, object name = null) {
			var b = GetBinding(t, name) ?? throw new InvalidOperationException("StrangeIoC: no binding for " + t + (name != null ? " named " + name : ""));
			if (b.hasValue) {
				if (!b.injected) { b.injected = true; Inject(b.value); }
				return b.value;
			}
			// Constructors get no arguments and no [PostConstruct] method is called, unlike real
			// StrangeIoC, which does both.
			var o = Activator.CreateInstance(b.concrete);
			if (b.singleton) { b.value = o; b.hasValue = b.injected = true; }
			return Inject(o);
		}

		public T Inject<T>(T o) {
			if (o == null) return o;
			for (var t = o.GetType(); t != null; t = t.BaseType) {
				foreach (var p in t.GetProperties(Members))
					if (p.GetCustomAttribute<InjectAttribute>() is InjectAttribute a) p.SetValue(o, GetInstance(p.PropertyType, a.name));
				foreach (var f in t.GetFields(Members))
					if (f.GetCustomAttribute<InjectAttribute>() is InjectAttribute a) f.SetValue(o, GetInstance(f.FieldType, a.name));
			}
			return o;
		}
	}
}
