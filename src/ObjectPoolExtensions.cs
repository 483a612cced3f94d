using System.Collections.Generic;
using UnityEngine;

// Object pool: Spawn reuses a recycled instance of the prefab (or instantiates one) and
// activates it; Recycle deactivates a spawned instance for reuse and destroys anything else.
public static class ObjectPoolExtensions {
	static readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
	static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	static readonly HashSet<GameObject> pooled = new HashSet<GameObject>();

	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) {
		GameObject obj = null;
		Stack<GameObject> pool;
		if (pools.TryGetValue(prefab, out pool))
			while (obj == null && pool.Count > 0) {
				obj = pool.Pop();
				pooled.Remove(obj);
			}
		if (obj == null) {
			obj = (GameObject)Object.Instantiate(prefab, position, rotation);
			prefabOf[obj] = prefab;
		} else {
			obj.transform.position = position;
			obj.transform.rotation = rotation;
		}
		obj.SetActive(true);
		return obj;
	}

	public static GameObject Spawn(this GameObject prefab, Vector3 position) {
		return prefab.Spawn(position, prefab.transform.rotation);
	}

	public static GameObject Spawn(this GameObject prefab) {
		return prefab.Spawn(prefab.transform.position, prefab.transform.rotation);
	}

	static GameObject Owner(Object prefab) {
		return prefab as GameObject ?? ((Component)prefab).gameObject;
	}

	// T is a component type, or GameObject itself.
	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Object {
		var obj = Owner(prefab).Spawn(position, rotation);
		return obj as T ?? obj.GetComponent(typeof(T)) as T;
	}

	public static T Spawn<T>(this T prefab, Vector3 position) where T : Object {
		return prefab.Spawn(position, Owner(prefab).transform.rotation);
	}

	public static T Spawn<T>(this T prefab) where T : Object {
		var t = Owner(prefab).transform;
		return prefab.Spawn(t.position, t.rotation);
	}

	public static void Recycle(this GameObject obj) {
		GameObject prefab;
		if (!prefabOf.TryGetValue(obj, out prefab)) {
			Object.Destroy(obj);
			return;
		}
		if (!pooled.Add(obj)) return;
		obj.SetActive(false);
		Stack<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool)) pools[prefab] = pool = new Stack<GameObject>();
		pool.Push(obj);
	}

	public static void Recycle(this Component component) {
		component.gameObject.Recycle();
	}
}
