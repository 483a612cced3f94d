// A class of the publisher's SDK: ITTRestService over HTTP; Send waits for the answer, then calls back.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Fentaza.Framework
{
	public class TTRestService : ITTRestService
	{
		/// <summary>
		/// One client is shared by every instance; requests skip any proxy, and one that passes the
		/// 10-second timeout ends as a TaskCanceledException, which Send reports through onError.
		/// </summary>
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
		HttpRequestMessage request;
		Action<HttpStatusCode, string> onComplete;
		Action<string> onError;
		string contentType;
		public byte[] RawData { get; set; }

		public void SetRequest(Uri uri, TThttpMethod method, Action<HttpStatusCode, string> onComplete, Action<string> onError)
		{
			// The enum name becomes the HTTP verb, so Get is sent as GET.
			request = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
			this.onComplete = onComplete;
			this.onError = onError;
		}

		public void SetHeader(string name, string value)
		{
			// Content-Type belongs on the body rather than the request, so it is kept until Send
			// and dropped without RawData; SetRequest must run first.
			if (name == "Content-Type") contentType = value;
			else request.Headers.TryAddWithoutValidation(name, value);
		}

		public void Send()
		{
			if (RawData != null)
			{
				request.Content = new ByteArrayContent(RawData);
				if (contentType != null) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
			}
			HttpStatusCode status;
			string text;
			try
			{
				// Send blocks the calling thread until the whole response body is read.
				using (HttpResponseMessage response = client.Send(request))
				{
					status = response.StatusCode;
					text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
			{
				if (onError != null) onError(e.Message);
				return;
			}
			// Every status reaches onComplete, error codes included; the caller tells them apart.
			if (onComplete != null) onComplete(status, text);
		}
	}
}
