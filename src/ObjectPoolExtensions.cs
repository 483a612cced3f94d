using UnityEngine;

// Spawn instantiates the prefab and activates the copy; Recycle destroys it. Each spawn thus runs Awake and each recycle
// OnDestroy, where the game's objects set themselves up and clean up (Zombie, Targetable, GroundRiser).
public static class ObjectPoolExtensions {
	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) {
		GameObject obj = Object.Instantiate(prefab, position, rotation);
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
		Object.Destroy(obj);
	}
}
