// Stand-in for NGUI: input and controls (UICamera, UIEventListener, UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider) (see README.md).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		public Vector2 pos, delta, totalDelta;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();

	// The host's input: sends funcName (OnClick, OnPress(bool), OnDrag(Vector2)...) with obj to the components of an active go; a drag moves currentTouch.pos.
	public static void Notify(GameObject go, string funcName, object obj) {
		if (!NGUITools.GetActive(go)) return;
		// Zeroing totalDelta on a press is this stub's own step; NGUI's Notify only sends the
		// message.
		if (funcName == "OnPress" && true.Equals(obj)) currentTouch.totalDelta = Vector2.zero;
		if (funcName == "OnDrag" && obj is Vector2) {
			Vector2 d = (Vector2)obj;
			currentTouch.delta = d;
			currentTouch.pos += d;
			currentTouch.totalDelta += d;
		}
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);

	public VoidDelegate onClick, onDoubleClick, onDragStart, onDragEnd;
	public BoolDelegate onHover, onPress, onSelect;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool b) { if (onHover != null) onHover(gameObject, b); }
	void OnPress(bool b) { if (onPress != null) onPress(gameObject, b); }
	void OnSelect(bool b) { if (onSelect != null) onSelect(gameObject, b); }
	void OnDragStart() { if (onDragStart != null) onDragStart(gameObject); }
	void OnDrag(Vector2 d) { if (onDrag != null) onDrag(gameObject, d); }
	void OnDragEnd() { if (onDragEnd != null) onDragEnd(gameObject); }
	void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }

	public static UIEventListener Get(GameObject go) {
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}

public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	Color mDefault;
	bool mInit;

	public virtual void SetState(State state, bool instant) {
		UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
		if (w == null) return;
		if (!mInit) { mInit = true; mDefault = w.color; }
		// The colour is set at once, ignoring instant; NGUI's UIButtonColor fades to it with a
		// TweenColor unless instant is true.
		w.color = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefault;
	}

	protected virtual void OnHover(bool isOver) { if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false); }
	protected virtual void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false); }

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }
}

public class UIButton : UIButtonColor {
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mOff;

	/// <summary>
	/// A serialized flag holds the state here; NGUI's UIButton reads and toggles whether its
	/// collider is enabled.
	/// </summary>
	public override bool isEnabled {
		get { return enabled && !mOff; }
		set {
			if (isEnabled == value) return;
			mOff = !value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	protected virtual void OnClick() {
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); } finally { current = null; }
	}
}

public class UIToggle : MonoBehaviour {
	static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;
	public int group;
	public UIWidget activeSprite;
	public bool startsActive, optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = true, mStarted;

	public bool value {
		get { return mStarted ? mIsActive : startsActive; }
		set {
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start() {
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick() { if (enabled) value = !value; }

	public void Set(bool state, bool notify = true) {
		if (!mStarted) { mIsActive = startsActive = state; }
		else if (mIsActive != state) {
			if (group != 0 && state)
				foreach (UIToggle t in list.ToArray())
					if (t != this && t != null && t.group == group) t.Set(false);
			mIsActive = state;
			if (notify) {
				UIToggle last = current;
				current = this;
				try { EventDelegate.Execute(onChange); } finally { current = last; }
			}
		}
		// The checkmark alpha jumps at once; NGUI fades activeSprite with a TweenAlpha unless
		// instantTween is set.
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
	}
}

public class UIProgressBar : MonoBehaviour {
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected float mValue = 1f;

	public float value {
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			if (current != null || !NGUITools.GetActive(this)) return;
			current = this;
			try { EventDelegate.Execute(onChange); } finally { current = null; }
		}
	}
}

/// <summary>
/// Empty here: NGUI's slider also takes its value from presses and drags on the bar.
/// </summary>
public class UISlider : UIProgressBar { }

