// Stand-in for the Unity engine: Input, fed by the host (keys, acceleration) (see README.md).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, bool> keyQueue = new Dictionary<KeyCode, bool>();

		public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);

		// Host API: the key state from the next frame on (GetKeyDown is true for that one frame).
		public static void SetKey(KeyCode key, bool pressed) { keyQueue[key] = pressed; }
		// Host API: a key pressed in the next frame and released in the frame after.
		public static void PressKey(KeyCode key) { SetKey(key, true); pressRelease.Add(key); }
		static readonly List<KeyCode> pressRelease = new List<KeyCode>();

		internal static void BeginFrame()
		{
			down.Clear();
			foreach (var k in pressRelease.Where(k => held.Contains(k)).ToList()) { pressRelease.Remove(k); held.Remove(k); }
			foreach (var kv in keyQueue)
			{
				if (kv.Value && held.Add(kv.Key)) down.Add(kv.Key);
				if (!kv.Value) held.Remove(kv.Key);
			}
			keyQueue.Clear();
		}
		internal static void Reset()
		{
			held.Clear(); down.Clear(); keyQueue.Clear(); pressRelease.Clear();
			acceleration = new Vector3(0f, 0f, -1f);
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public enum KeyCode
	{
		Escape = 27, Space = 32, Alpha1 = 49, Alpha2 = 50, C = 99, X = 120,
		RightArrow = 275, LeftArrow = 276
	}
}
