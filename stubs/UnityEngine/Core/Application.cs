// Stand-in for the Unity engine: Application, with paths taken from environment variables (see README.md).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		static string Env(string name, string fallback)
		{
			var v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}
		public static string persistentDataPath
		{
			get
			{
				var p = Path.GetFullPath(Env("UNITY_PERSISTENT_DATA_PATH", "persistent"));
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string streamingAssetsPath { get { return Env("UNITY_STREAMING_ASSETS_PATH", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")); } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0";
		// The host may set this to test offline behaviour.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string loadedLevelName { get { return SceneBuilder.loadedName; } }
		public static int loadedLevel { get { return SceneBuilder.loadedIndex; } }
		public static void LoadLevel(string name) { SceneBuilder.Request(name); }
		public static void LoadLevel(int index) { SceneBuilder.Request(SceneBuilder.NameOf(index)); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return SceneBuilder.RequestAsync(levelName); }
		public static AsyncOperation LoadLevelAsync(int index) { return SceneBuilder.RequestAsync(SceneBuilder.NameOf(index)); }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); PlayerLoop.quitRequested = true; }
		public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot: " + filename); }
	}
}
