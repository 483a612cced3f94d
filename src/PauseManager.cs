using System.Collections.Generic;
using UnityEngine;

// Lends Pausable timers on objects of their own and takes them back for reuse.
public static class PauseManager {
	static readonly Stack<Pausable> pool = new Stack<Pausable>();

	public static Pausable CreatePausableWTimescaled() {
		while (pool.Count > 0) {
			var p = pool.Pop();
			if (p != null) {
				p.gameObject.SetActive(true);
				return p;
			}
		}
		return new GameObject("Pausable").AddComponent<Pausable>();
	}

	public static void Recycle(Pausable pausable) {
		pausable.Resume();
		pausable.ignoreThis = false;
		pausable.gameObject.SetActive(false);
		pool.Push(pausable);
	}
}
