// Stand-in for the Unity engine: WWW, a download that a coroutine can wait on (see README.md).
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public sealed class WWW : AsyncOperation
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public readonly string url;
		public byte[] bytes { get; private set; }
		public string error { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			try {
				bytes = url.StartsWith("http", StringComparison.OrdinalIgnoreCase)
					? client.GetByteArrayAsync(url).GetAwaiter().GetResult()
					: File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
			} catch (Exception e) {
				error = e.Message;
			}
			done = true;
		}

		/// <summary>
		/// Empty 0x0 texture; Unity decodes the bytes.
		/// </summary>
		public Texture2D texture { get { return error == null ? new Texture2D(0, 0) { name = Path.GetFileNameWithoutExtension(url) } : null; } }
	}
}
