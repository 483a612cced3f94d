using System;
using UnityEngine;

// Calls onDestroyDelegate when its object is destroyed.
public class ObjectNotifier : MonoBehaviour {
	public Action onDestroyDelegate;

	void OnDestroy() {
		if (onDestroyDelegate != null) onDestroyDelegate();
	}
}
