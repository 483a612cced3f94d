// Stand-in for the Unity engine: Input, fed by the host (keys, mouse, touches, acceleration) (see README.md).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, bool> keyQueue = new Dictionary<KeyCode, bool>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Queue<Touch[]> touchQueue = new Queue<Touch[]>();
		static Touch[] current = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);

		// Host API: the key state from the next frame on (GetKeyDown/Up are true for that one frame).
		public static void SetKey(KeyCode key, bool pressed) { keyQueue[key] = pressed; }
		// Host API: a key pressed in the next frame and released in the frame after.
		public static void PressKey(KeyCode key) { SetKey(key, true); pressRelease.Add(key); }
		static readonly List<KeyCode> pressRelease = new List<KeyCode>();
		public static void SetAxis(string name, float value) { axes[name] = value; }
		// Host API: the touches of one coming frame; each call queues one more frame.
		public static void AddTouches(params Touch[] touches) { touchQueue.Enqueue(touches); }
		public static void AddTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			touchQueue.Enqueue(new[] { new Touch { fingerId = fingerId, position = position, phase = phase, tapCount = 1, deltaTime = Time.fixedDeltaTime } });
		}
		// Host API: a tap at a screen point: Began in the next frame, Ended in the one after (the mouse button follows it).
		public static void Tap(Vector2 position)
		{
			AddTouch(0, position, TouchPhase.Began);
			AddTouch(0, position, TouchPhase.Ended);
		}

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			foreach (var k in pressRelease.Where(k => held.Contains(k)).ToList()) { pressRelease.Remove(k); held.Remove(k); up.Add(k); }
			foreach (var kv in keyQueue)
			{
				if (kv.Value && held.Add(kv.Key)) down.Add(kv.Key);
				if (!kv.Value && held.Remove(kv.Key)) up.Add(kv.Key);
			}
			keyQueue.Clear();
			current = touchQueue.Count > 0 ? touchQueue.Dequeue() : new Touch[0];
			if (current.Length > 0) mousePosition = current[0].position;
			MouseKey(current.Any(t => t.phase == TouchPhase.Began), current.Any(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled));
		}
		static void MouseKey(bool began, bool ended)
		{
			if (began && held.Add(KeyCode.Mouse0)) down.Add(KeyCode.Mouse0);
			if (ended && held.Remove(KeyCode.Mouse0)) up.Add(KeyCode.Mouse0);
		}
		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); keyQueue.Clear(); axes.Clear(); touchQueue.Clear(); pressRelease.Clear();
			current = new Touch[0];
			mousePosition = Vector3.zero;
			acceleration = new Vector3(0f, 0f, -1f);
		}

		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}
}
