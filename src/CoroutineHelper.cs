using System;
using System.Collections;
using UnityEngine;

// Runs a callback after a delay in scaled time, as a coroutine of the given owner: it stops if
// the owner is disabled or destroyed first.
public static class CoroutineHelper {
	public static Coroutine DoAfter(this MonoBehaviour owner, float seconds, Action action) {
		return owner.StartCoroutine(After(seconds, action));
	}

	public static Coroutine DoAfter<T>(this MonoBehaviour owner, float seconds, Action<T> action, T arg) {
		return owner.StartCoroutine(After(seconds, () => action(arg)));
	}

	public static Coroutine DoAfter<T, TResult>(this MonoBehaviour owner, float seconds, Func<T, TResult> func, T arg) {
		return owner.StartCoroutine(After(seconds, () => func(arg)));
	}

	static IEnumerator After(float seconds, Action action) {
		yield return new WaitForSeconds(seconds);
		action();
	}
}
