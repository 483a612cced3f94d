/*
 * Scene-level asset loader reached through static methods. A lookup checks the serialized
 * resources dictionary first, then the loadedAssets cache, then Resources.Load, and caches only
 * non-null results from that last step. The async versions wait one frame in a coroutine on the
 * instance and leave the cache untouched. Every static call needs Awake to have run first, to set
 * Instance and create the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using FullInspector;

public class ResourceManager : BaseBehavior
{
	private static ResourceManager Instance;
	[SerializeField]
	private Dictionary<string, UnityEngine.Object> resources;
	private static Dictionary<string, UnityEngine.Object> loadedAssets;



	#region Static
	public static UnityEngine.Object Load(string path)
	{
		// A null or empty path returns null at once, with no lookup.
		if (string.IsNullOrEmpty(path)) return null;
		UnityEngine.Object res = null;
		if (Instance.resources.TryGetValue(path, out res)) {
			return res;
		}
		if (loadedAssets.TryGetValue(path, out res)) {
			return res;
		}
		res = Resources.Load(path);
		if (res != null) {
			loadedAssets.Add(path, res);
		}
		return res;
	}
	static IEnumerator LoadAsyncCo(string path, Action<UnityEngine.Object> callback)
	{
		yield return null;
		UnityEngine.Object res = null;
		if (Instance.resources.TryGetValue(path, out res) || loadedAssets.TryGetValue(path, out res)) {
			callback(res);
		} else {
			res = Resources.Load(path);
			callback(res);
		}
	}
	public static Coroutine LoadAsync(string path, Action<UnityEngine.Object> callback)
	{
		if (string.IsNullOrEmpty(path)) return null;
		return Instance.StartCoroutine(LoadAsyncCo(path, callback));
	}
	public static T Load<T>(string path) where T : UnityEngine.Object
	{
		if (string.IsNullOrEmpty(path)) return null;
		UnityEngine.Object res = null;
		if (Instance.resources.TryGetValue(path, out res)) {
			// The cast throws InvalidCastException when the entry under this path is of another
			// type; LoadAsync<T> uses as instead and passes null.
			return (T)res;
		}
		if (loadedAssets.TryGetValue(path, out res)) {
			return (T)res;
		}
		res = Resources.Load<T>(path);
		if (res != null) {
			loadedAssets.Add(path, res);
		}
		return (T)res;
	}
	static IEnumerator LoadAsyncCo<T>(string path, Action<T> callback) where T : UnityEngine.Object
	{
		yield return null;
		UnityEngine.Object res = null;
		if (Instance.resources.TryGetValue(path, out res) || loadedAssets.TryGetValue(path, out res)) {
			callback(res as T);
		} else {
			res = Resources.Load<T>(path);
			callback(res as T);
		}
	}
	public static Coroutine LoadAsync<T>(string path, Action<T> callback) where T : UnityEngine.Object
	{
		if (string.IsNullOrEmpty(path)) return null;
		return Instance.StartCoroutine(LoadAsyncCo(path, callback));
	}
	public static AsyncOperation UnloadUnusedAssets()
	{
		// Clearing the cache first drops its references, so Resources.UnloadUnusedAssets can free
		// those assets.
		loadedAssets.Clear();
		return Resources.UnloadUnusedAssets();
	}
	#endregion

	protected override void Awake()
	{
		base.Awake();
		// A second instance logs an error, and Instance keeps pointing at the first.
		if (Instance == null) {
			Instance = this;
		} else {
			Debug.LogError("More than one instance of " + GetType());
		}
		loadedAssets = new Dictionary<string, UnityEngine.Object>();
	}
}
