// Stand-in for the publisher's REST server: player addresses, server time, cloud saves, push subscriptions, Cognito ids
// and the player's reward items (title, message), kept in memory. FentazaServer.Start() listens on 127.0.0.1 (a free port) and points FENTAZA_API_URL at it.
// Player calls need "Bearer <token>" (their data is kept by token), app calls "App <id>:<secret>".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public sealed class FentazaServer : IDisposable
{
	public string Url { get; }
	public readonly Dictionary<string, Dictionary<string, JsonObject>> Addresses = new Dictionary<string, Dictionary<string, JsonObject>>();
	public readonly Dictionary<string, Dictionary<string, string>> Saves = new Dictionary<string, Dictionary<string, string>>();
	public readonly List<JsonObject> Subscriptions = new List<JsonObject>();
	public readonly List<string> CognitoIds = new List<string>();
	public readonly Dictionary<string, List<JsonObject>> Items = new Dictionary<string, List<JsonObject>>();
	readonly HttpListener listener = new HttpListener();
	int nextId;

	public static FentazaServer Start() { return new FentazaServer(); }

	FentazaServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		Environment.SetEnvironmentVariable("FENTAZA_API_URL", Url);
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose() { listener.Close(); }

	void Serve()
	{
		while (true)
		{
			HttpListenerContext c;
			try { c = listener.GetContext(); } catch (Exception) { return; }
			var q = c.Request;
			(int status, string text) answer;
			try { answer = Answer(q.HttpMethod, q.Url.AbsolutePath, q.QueryString["fileName"], q.Headers["Authorization"] ?? "", new StreamReader(q.InputStream).ReadToEnd()); }
			catch (Exception e) { answer = (400, e.Message); }
			c.Response.StatusCode = answer.status;
			byte[] bytes = Encoding.UTF8.GetBytes(answer.status == 204 ? "" : answer.text);
			c.Response.ContentLength64 = bytes.Length;
			c.Response.OutputStream.Write(bytes, 0, bytes.Length);
			c.Response.Close();
		}
	}

	static Dictionary<string, T> Of<T>(Dictionary<string, Dictionary<string, T>> all, string token)
	{
		if (!all.TryGetValue(token, out var d)) all[token] = d = new Dictionary<string, T>();
		return d;
	}

	(int, string) Answer(string method, string path, string fileName, string auth, string body)
	{
		string token = auth.Substring(auth.IndexOf(' ') + 1);
		if (path == "/api/player/serverTime" || path.StartsWith("/api/player/push/"))
		{
			if (!auth.StartsWith("App ")) return (401, "");
			if (method == "GET" && path.EndsWith("Time")) return (200, new JsonObject { ["utcTime"] = DateTime.UtcNow.ToString("o") }.ToJsonString());
			if (method != "POST") return (404, "");
			JsonObject o = JsonNode.Parse(body).AsObject();
			if (path == "/api/player/push/register") CognitoIds.Add((string)o["cognitoId"]);
			else if (path == "/api/player/push/subscribe") Subscriptions.Add(o);
			else return (404, "");
			return (201, "{}");
		}
		if (!auth.StartsWith("Bearer ") || token == "") return (401, "");
		if (path == "/api/player/saves" && fileName != null)
		{
			var saves = Of(Saves, token);
			if (method == "PUT") { saves[fileName] = body; return (200, ""); }
			if (method == "GET") return saves.TryGetValue(fileName, out string save) ? (200, save) : (404, "");
			if (method == "DELETE") return saves.Remove(fileName) ? (204, "") : (404, "");
		}
		if (path == "/api/player/notification" && method == "GET")
			return (200, new JsonArray((Items.TryGetValue(token, out var items) ? items : new List<JsonObject>()).Select(i => i.DeepClone()).ToArray()).ToJsonString());
		var addresses = Of(Addresses, token);
		if (path == "/api/player/address")
		{
			if (method == "GET") return (200, new JsonArray(addresses.Values.Select(a => a.DeepClone()).ToArray()).ToJsonString());
			if (method == "POST") return (201, Keep(addresses, (++nextId).ToString(), body));
		}
		else if (path.StartsWith("/api/player/address/"))
		{
			string id = path.Substring("/api/player/address/".Length);
			if (!addresses.ContainsKey(id)) return (404, "");
			if (method == "PUT") return (200, Keep(addresses, id, body));
			if (method == "DELETE") { addresses.Remove(id); return (204, ""); }
		}
		return (404, "");
	}

	static string Keep(Dictionary<string, JsonObject> addresses, string id, string body)
	{
		JsonObject a = JsonNode.Parse(body).AsObject();
		a["objectID"] = id;
		addresses[id] = a;
		return a.ToJsonString();
	}
}
