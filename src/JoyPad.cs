/*
 * Floating on-screen joystick: a press inside the screen region spanned by the fractions min and
 * max moves the pad to the touch and shows its widgets, a drag moves the stick knob within a
 * circle of radius threshold, and release recentres the knob and hides the pad. Press and drag
 * arrive through the UIEventListener on the object tagged MainInput, subscribed in Awake and
 * removed in OnDestroy. Presses inside the region, drags and releases all raise the listener
 * event, and listeners then read x and y.
 */
using UnityEngine;
using System;

public class JoyPad : MonoBehaviour
{
	public Transform stick;
	public float threshold;
	UIWidget[] widgets;
	Vector2 screenCenter;
	Vector2 touchReference;
	event Action<JoyPad> joyPadEvent;

	public Vector2 min = Vector2.zero;
	public Vector2 max = Vector2.one;

	private void Awake()
	{
		GameObject mainInput = GameObject.FindGameObjectWithTag("MainInput");
		UIEventListener listener = mainInput.GetComponent<UIEventListener>();
		listener.onPress += OnPress;
		listener.onDrag += OnDrag;

		widgets = GetComponentsInChildren<UIWidget>();

		// screenCenter is the region's size in pixels, not its midpoint: with the defaults min 0
		// and max 1 on a 1920×1080 screen it is (1920, 1080), and a press places the pad at the
		// touch position minus that value.
		Vector2 rect = max - min;
		screenCenter = new Vector2(Screen.width * rect.x, Screen.height * rect.y);

		Hide();
	}

	private void OnDestroy()
	{
		GameObject mainInput = GameObject.FindGameObjectWithTag("MainInput");
		UIEventListener listener = mainInput.GetComponent<UIEventListener>();
		listener.onPress -= OnPress;
		listener.onDrag -= OnDrag;
	}

	private void InvokeJoypadEvent()
	{
		if (joyPadEvent != null)
		{
			joyPadEvent(this);
		}
	}

	private void OnPress(GameObject go, bool isDown)
	{
		if(isDown)
		{
			Vector2 touchPosition = UICamera.currentTouch.pos;
			if(touchPosition.x >= Screen.width * min.x && touchPosition.x <= Screen.width * max.x &&
			   touchPosition.y >= Screen.height * min.y && touchPosition.y <= Screen.height * max.y)
			{
				touchReference = UICamera.currentTouch.pos - screenCenter;
				Vector3 localPos = transform.localPosition;
				localPos.x = touchReference.x;
				localPos.y = touchReference.y;
				transform.localPosition = localPos;

				stick.localPosition = Vector3.zero;

				Show();
				InvokeJoypadEvent();
			}
		}
		else
		{
			stick.localPosition = Vector3.zero;
			Hide();

			InvokeJoypadEvent();
		}
	}

	private void OnDrag(GameObject go, Vector2 delta)
	{
		Vector2 r = UICamera.currentTouch.pos - screenCenter - touchReference;
		float ang = Mathf.Atan2(r.y, r.x);
		// Clamping each axis to threshold times the absolute cosine and sine of the drag angle
		// puts a long drag on the circle of radius threshold: threshold 100 and an offset of (300,
		// 400) give cx 60 and cy 80, so the knob sits at (60, 80), while shorter drags pass
		// unchanged.
		float cx = Mathf.Abs(threshold * Mathf.Cos(ang));
		float cy = Mathf.Abs(threshold * Mathf.Sin(ang));
		r.x = Mathf.Clamp(r.x, -cx, cx);
		r.y = Mathf.Clamp(r.y, -cy, cy);
		stick.localPosition = r;

		InvokeJoypadEvent();
	}

	private void Show()
	{
		foreach(UIWidget item in widgets)
		{
			item.enabled = true;
		}
	}

	private void Hide()
	{
		foreach(UIWidget item in widgets)
		{
			item.enabled = false;
		}
	}

	public void AddListener(Action<JoyPad> listener)
	{
		joyPadEvent += listener;
	}

	public void RemoveListener(Action<JoyPad> listener)
	{
		joyPadEvent -= listener;
	}

	/// <summary>
	/// The knob offset is divided by threshold, so each axis reads between -1 and 1.
	/// </summary>
	public float x { get { return stick.localPosition.x / threshold; } }
	public float y { get { return stick.localPosition.y / threshold; } }
}
