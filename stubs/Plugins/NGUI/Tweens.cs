// Stand-in for NGUI: UITweener and TweenPosition, TweenScale, TweenAlpha, TweenColor, TweenRotation, run by Update (see README.md).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;
	public Method method;
	public Style style;
	public bool ignoreTimeScale = true;
	public float delay, duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	bool mStarted;
	float mStartTime, mDuration, mAmountPerDelta = 1000f, mFactor;

	public float amountPerDelta {
		get {
			if (mDuration != duration) {
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected void Start() { Update(); }

	protected void Update() {
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
		if (!mStarted) { mStarted = true; mStartTime = time + delay; }
		if (time < mStartTime) return;
		mFactor += amountPerDelta * delta;
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mAmountPerDelta = -mAmountPerDelta; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mAmountPerDelta = -mAmountPerDelta; }
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f)) {
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onFinished); } finally { current = null; }
		} else Sample(mFactor, false);
	}

	public void Sample(float factor, bool isFinished) {
		float v = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - v));
		else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * v);
		else if (method == Method.EaseInOut) v -= Mathf.Sin(v * 2f * Mathf.PI) / (2f * Mathf.PI);
		else if (method == Method.BounceIn) v = Bounce(v);
		else if (method == Method.BounceOut) v = 1f - Bounce(1f - v);
		OnUpdate(v, isFinished);
	}

	static float Bounce(float v) {
		if (v < 0.363636f) return 7.5685f * v * v;
		if (v < 0.727272f) { v -= 0.545454f; return 7.5625f * v * v + 0.75f; }
		if (v < 0.90909f) { v -= 0.818181f; return 7.5625f * v * v + 0.9375f; }
		v -= 0.9545454f;
		return 7.5625f * v * v + 0.984375f;
	}

	public void Play() { Play(true); }
	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward) {
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	public void ResetToBeginning() {
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void Toggle() {
		mAmountPerDelta = mFactor > 0f ? -amountPerDelta : Mathf.Abs(amountPerDelta);
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T c = go.GetComponent<T>();
		if (c == null) c = go.AddComponent<T>();
		c.mStarted = false;
		c.duration = duration;
		c.mFactor = 0f;
		c.mAmountPerDelta = Mathf.Abs(c.amountPerDelta);
		c.style = Style.Once;
		c.enabled = true;
		return c;
	}

	protected static T End<T>(T c, float duration) where T : UITweener {
		if (duration <= 0f) { c.Sample(1f, true); c.enabled = false; }
		return c;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from, to;
	public bool worldSpace;

	public Vector3 value {
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition c = Begin<TweenPosition>(go, duration);
		c.from = c.value;
		c.to = pos;
		return End(c, duration);
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale c = Begin<TweenScale>(go, duration);
		c.from = c.value;
		c.to = scale;
		return End(c, duration);
	}
}

public class TweenRotation : UITweener {
	public Vector3 from, to;
	public bool quaternionLerp;

	public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void OnUpdate(float f, bool isFinished) {
		value = quaternionLerp ? Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), f) : Quaternion.Euler(from * (1f - f) + to * f);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot) {
		TweenRotation c = Begin<TweenRotation>(go, duration);
		c.from = c.value.eulerAngles;
		c.to = rot.eulerAngles;
		return End(c, duration);
	}
}

// Alpha and colour act on the UIRect/UIWidget of the same object.
public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f;

	public float value {
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : 1f; }
		set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = Mathf.Lerp(from, to, f); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha c = Begin<TweenAlpha>(go, duration);
		c.from = c.value;
		c.to = alpha;
		return End(c, duration);
	}
}

public class TweenColor : UITweener {
	public Color from = Color.white, to = Color.white;

	public Color value {
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float f, bool isFinished) { value = Color.Lerp(from, to, f); }

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor c = Begin<TweenColor>(go, duration);
		c.from = c.value;
		c.to = color;
		return End(c, duration);
	}
}
