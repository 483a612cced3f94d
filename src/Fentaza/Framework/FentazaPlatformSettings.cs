// Settings of the publisher's SDK: the game's ids and the base address of the
// publisher's REST server, from the setting FENTAZA_API_URL (the local loopback address when it is unset).
using System;

namespace Fentaza.Framework
{
	public static class FentazaPlatformSettings
	{
		public const string BUNDLE_ID = "com.example.zombiegame";
		public const string GAME_APP_ID = "zombiegame";
		public const string GAME_APP_SECRET = "zombiegame-secret";
		public static string API_URL { get { return Environment.GetEnvironmentVariable("FENTAZA_API_URL") ?? "http://127.0.0.1:5080"; } }
	}
}
