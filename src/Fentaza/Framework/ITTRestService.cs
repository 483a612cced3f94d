// An interface of the publisher's SDK: a REST request, one instance a request.
using System;
using System.Net;

namespace Fentaza.Framework
{
	public interface ITTRestService
	{
		byte[] RawData { set; }
		void SetRequest(Uri uri, TThttpMethod method, Action<HttpStatusCode, string> onComplete, Action<string> onError);
		void SetHeader(string name, string value);
		void Send();
	}
}
