// Stand-in for the Unity engine: Application, with paths taken from environment variables (see README.md).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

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
		/// <summary>
		/// Settable, and Android by default; in Unity this property is read-only and reports the
		/// platform that is running.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName { get { return SceneBuilder.loadedName; } }
		public static int loadedLevel { get { return SceneBuilder.loadedIndex; } }
		public static void LoadLevel(string name) { SceneBuilder.Request(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return SceneBuilder.RequestAsync(levelName); }

		/// <summary>
		/// Only logs a line; Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }
	}
}
