using System;
using UnityEngine;

/// <summary>
/// Calls onDestroyDelegate when its object is destroyed.
/// </summary>
public class ObjectNotifier : MonoBehaviour {
	public Action onDestroyDelegate;

	void OnDestroy() {
		if (onDestroyDelegate != null) onDestroyDelegate();
	}
}
