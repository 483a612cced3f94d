using UnityEngine;

/// <summary>
/// Attach this script as a child to the object you want to destroy.
///
/// (You could do, for example, when a particle animation is complete.)
/// </summary>
[AddComponentMenu("Common/Self Destruct")]
public class SelfDestruct : MonoBehaviour {
	public float after;
	public bool realTime;
	
	private float startTime;
	
	private void Start() {
		// A zero or negative delay never destroys on its own; DestroySelf or DestroyParent must
		// then be called.
		if (after > 0f) {
			// Real-time mode is polled in Update so the delay ignores timeScale.
			if (realTime) {
				startTime = Time.unscaledTime;
			} else {
				CoroutineHelper.DoAfter(this, after, DestroySelf);
			}
		}
	}
	
	private void Update() {
		if (realTime && after > 0f && Time.unscaledTime - startTime >= after) {
			DestroySelf();
		}
	}

	public void DestroySelf() {
		gameObject.Recycle();
	}

	public void DestroyParent() {
		if (transform.parent) {
			transform.parent.gameObject.Recycle();
		} else {
			DestroySelf();
		}
	}
}
