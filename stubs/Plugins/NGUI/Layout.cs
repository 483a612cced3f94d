// Stand-in for NGUI: layout (UIGrid, UIScrollView, UICenterOnChild, UICenterOnClick) (see README.md).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal }
	public enum Sorting { None, Alphabetic }
	public delegate void OnReposition();

	public Arrangement arrangement;
	public Sorting sorting;
	public int maxPerLine;
	public float cellWidth = 200f, cellHeight = 200f;
	public bool hideInactive = true, repositionNow;
	public OnReposition onReposition;

	public List<Transform> GetChildList() {
		List<Transform> l = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) l.Add(t);
		}
		if (sorting == Sorting.Alphabetic) l.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return l;
	}

	void Start() { Reposition(); }
	void Update() { if (repositionNow) Reposition(); }

	public void Reposition() {
		repositionNow = false;
		int x = 0, y = 0;
		foreach (Transform t in GetChildList()) {
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
		}
		if (onReposition != null) onReposition();
	}
}

// The view's centre is where the scroll view first stood; dragging moves the scroll view.
public class UIScrollView : MonoBehaviour {
	public enum Movement { Horizontal, Vertical }
	public Movement movement;
	Vector3 mStart;
	bool mInit;

	public Vector3 restPosition {
		get { if (!mInit) { mInit = true; mStart = transform.localPosition; } return mStart; }
	}

	public void MoveRelative(Vector3 relative) {
		_ = restPosition;
		// Off-axis motion is dropped here; NGUI's MoveRelative applies the whole offset and also
		// shifts the panel's clip offset the opposite way.
		if (movement == Movement.Horizontal) relative.y = 0f;
		if (movement == Movement.Vertical) relative.x = 0f;
		relative.z = 0f;
		transform.localPosition += relative;
	}
}

public class UICenterOnChild : MonoBehaviour {
	public delegate void OnCenterCallback(GameObject centeredObject);
	public OnCenterCallback onCenter;
	GameObject mCentered;

	public GameObject centeredObject { get { return mCentered; } }

	void Start() { Recenter(); }

	UIScrollView View { get { return NGUITools.FindInParents<UIScrollView>(gameObject); } }

	// A point in the scroll view's parent space (world space without a scroll view).
	Vector3 Local(UIScrollView sv, Transform t) {
		Transform s = sv != null ? sv.transform.parent : null;
		return s != null ? s.InverseTransformPoint(t.position) : t.position;
	}

	public void Recenter() {
		UIScrollView sv = View;
		Vector3 c = sv != null ? sv.restPosition : transform.position;
		Transform best = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			float d = (Local(sv, t) - c).sqrMagnitude;
			if (t.gameObject.activeInHierarchy && d < min) { min = d; best = t; }
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target) {
		UIScrollView sv = View;
		// Jumps in one step; NGUI's UICenterOnChild springs the panel there over several frames
		// with SpringPanel.
		if (sv != null) sv.MoveRelative(sv.restPosition - Local(sv, target));
		mCentered = target.gameObject;
		if (onCenter != null) onCenter(mCentered);
	}
}

public class UICenterOnClick : MonoBehaviour {
	void OnClick() { ReCenter(); }

	public void ReCenter() {
		UICenterOnChild c = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		if (c != null && c.enabled) c.CenterOn(transform);
	}
}
