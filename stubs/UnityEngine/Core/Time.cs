// Stand-in for the Unity engine: Time, advanced by a fixed step per frame so runs repeat (see README.md).
namespace UnityEngine
{
	public static class Time
	{
		internal static double t, ut, ft;
		static float scale = 1f;
		public static float time { get { return (float)t; } }
		public static float unscaledTime { get { return (float)ut; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
		public static int frameCount { get; internal set; }
		internal static void Reset() { t = ut = ft = 0; scale = 1f; deltaTime = unscaledDeltaTime = 0f; frameCount = 0; fixedDeltaTime = 0.02f; }
	}
}
