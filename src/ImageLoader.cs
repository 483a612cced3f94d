/*
 * LoadAsync either serves a cached texture at once or starts a coroutine that downloads it, caches
 * it and then shows it. Both paths end in Show, which sets the target and calls onLoaded.
 * ClearCache makes the next load download again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Loads remote images into UITextures, keeping each loaded texture by its address.
public static class ImageLoader {
	static readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

	public static void ClearCache(string url) {
		cache.Remove(url);
	}

	public static void LoadAsync(string url, Action<Texture2D> onLoaded, UITexture target) {
		Texture2D texture;
		if (cache.TryGetValue(url, out texture)) Show(texture, onLoaded, target);
		else Coroutiner.StartCoroutineDelegate(Load(url, onLoaded, target));
	}

	static IEnumerator Load(string url, Action<Texture2D> onLoaded, UITexture target) {
		var www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogWarning("ImageLoader: " + url + ": " + www.error);
			// A failed download is neither cached nor shown, and onLoaded is not called.
			yield break;
		}
		cache[url] = www.texture;
		Show(www.texture, onLoaded, target);
	}

	static void Show(Texture2D texture, Action<Texture2D> onLoaded, UITexture target) {
		if (target != null) target.mainTexture = texture;
		if (onLoaded != null) onLoaded(texture);
	}
}
