using UnityEngine;

/// <summary>
/// Attach to any renderer (e.g. NGUI Sprite) to make it draw in front of or behind other renderer.
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	public int renderQueue = 3000;

	private Material _mMat;

	private int originalQueue;

	/// <summary>
	/// Accessor to the material component.
	/// </summary>

	public Material mMat {
		get {
			if (_mMat == null) {
				// Falls back to the particle system's renderer when the object has no plain
				// renderer.
				Renderer ren = renderer;
				if (ren == null) {
					ParticleSystem ps = GetComponent<ParticleSystem>();
					if (ps != null) {
						ren = ps.renderer;
					}
				}
				if (ren != null) {
					// The copy keeps the queue change to this renderer; editing the shared
					// material would change every object that uses it.
					_mMat = new Material(ren.sharedMaterial);
					_mMat.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave | HideFlags.NotEditable;
					ren.material = _mMat;
				}
			}
			return _mMat;
		}
	}

	private void Awake() {
		// Saved before SetLayer so RestoreLayer can return to it.
		originalQueue = mMat.renderQueue;
		SetLayer();
	}

	private void OnDestroy() {
		// The copied material is not destroyed with the object on its own.
		if (_mMat != null) Destroy(_mMat);
	}

	public void SetLayer() {
		if (mMat.renderQueue != renderQueue) {
			mMat.renderQueue = renderQueue;
		}
	}

	public void RestoreLayer() {
		if (mMat.renderQueue != originalQueue) {
			mMat.renderQueue = originalQueue;
		}
	}
}
