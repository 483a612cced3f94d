using System;
using System.Collections;
using UnityEngine;

// Runs coroutines for code that has no MonoBehaviour, on a hidden object kept across scenes.
public class Coroutiner : MonoBehaviour {
	static Coroutiner _instance;

	static Coroutiner instance {
		get {
			if (_instance == null) {
				var go = new GameObject("Coroutiner");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<Coroutiner>();
			}
			return _instance;
		}
	}

	public static Coroutine StartCoroutineDelegate(IEnumerator routine) {
		return instance.StartCoroutine(routine);
	}

	public static void StopCoroutineDelegate(IEnumerator routine) {
		instance.StopCoroutine(routine);
	}

	public static Coroutine WaitAndDo(float seconds, Action action) {
		return instance.DoAfter(seconds, action);
	}
}
