// Stand-in for DaikonForge Tween: the Transform/SpriteRenderer shortcuts, as extensions and as the global static Tween class (see README.md).
using UnityEngine;
using DaikonForge.Tween;

namespace DaikonForge.Tween {
	public static class TweenTransformExtensions {
		public static Tween<Vector3> TweenPosition(this Component c, bool useLocal = false) {
			var t = c.transform;
			var v = useLocal ? t.localPosition : t.position;
			var tw = Tween<Vector3>.Obtain().SetStartValue(v).SetEndValue(v);
			tw.target = t;
			return useLocal ? tw.OnExecute(p => t.localPosition = p) : tw.OnExecute(p => t.position = p);
		}
		public static Tween<Vector3> TweenScale(this Component c) {
			var t = c.transform;
			var tw = Tween<Vector3>.Obtain().SetStartValue(t.localScale).SetEndValue(t.localScale).OnExecute(s => t.localScale = s);
			tw.target = t;
			return tw;
		}
	}
}

public static class Tween {
	public static Tween<Vector3> MoveTo(Transform t, Vector3 end, bool local = false) => t.TweenPosition(local).SetEndValue(end);
	public static Tween<Vector3> RotateTo(Transform t, Vector3 end) {
		var tw = Tween<Vector3>.Obtain().SetStartValue(t.rotation.eulerAngles).SetEndValue(end).OnExecute(e => t.rotation = Quaternion.Euler(e));
		tw.target = t;
		return tw;
	}
	public static Tween<float> Alpha(SpriteRenderer r) {
		var tw = Tween<float>.Obtain().SetStartValue(r.color.a).SetEndValue(r.color.a).OnExecute(a => { var c = r.color; c.a = a; r.color = c; });
		tw.target = r;
		return tw;
	}
	public static Tween<UnityEngine.Color> Color(SpriteRenderer r) {
		var tw = Tween<UnityEngine.Color>.Obtain().SetStartValue(r.color).SetEndValue(r.color).OnExecute(c => r.color = c);
		tw.target = r;
		return tw;
	}
}
