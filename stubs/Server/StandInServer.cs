// Stand-in game server: stands in for the connectivity page, content feeds, image hosts and poll service.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

// Requests arrive as http://127.0.0.1:PORT/<original host>/<original path>?<query>.
public sealed class StandInServer : IDisposable
{
	static readonly string[] ImageHosts = { "hubapp.example", "videohub.example", "pollmedia.example" };
	static readonly Regex Feed = new Regex("^/(en-us|fr-fr|it-it|de-de|pt-br|ru-ru|es-lam|pl-pl|tr-tr)/hubapp/ios/json/(characterslist|bulletinboard|video)\\.json$");
	const string Page = "<!doctype html><html itemscope itemtype=\"http://schema.org/WebPage\"><body>Stand-in page</body></html>";

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, string> feeds = new Dictionary<string, string>();
	readonly JsonNode polls;
	readonly HashSet<string> tokens = new HashSet<string>();
	readonly byte[] png = Png(320, 180);

	public string Url { get; private set; }

	StandInServer(int port)
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "data");
		if (!Directory.Exists(dir)) dir = Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location), "data");
		foreach (string name in new[] { "characterslist", "bulletinboard", "video" })
			feeds[name] = File.ReadAllText(Path.Combine(dir, name + ".json"));
		polls = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "polls.json")));
		// The campaign runs from yesterday for a year, so its polls are active whenever the game runs.
		foreach (JsonNode c in polls["Campaigns"].AsArray())
		{
			c["Campaign"]["startDate"] = DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd");
			c["Campaign"]["endDate"] = DateTime.UtcNow.AddYears(1).ToString("yyyy-MM-dd");
		}
		Url = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		Task.Run(Loop);
	}

	public static StandInServer Start(int port = 0)
	{
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		return new StandInServer(port);
	}

	public void Dispose()
	{
		listener.Close();
	}

	async Task Loop()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Handle(ctx));
		}
	}

	void Handle(HttpListenerContext ctx)
	{
		HttpListenerRequest req = ctx.Request;
		string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
		string path = req.Url.AbsolutePath;
		int slash = path.IndexOf('/', 1);
		string host = (slash < 0 ? path.Substring(1) : path.Substring(1, slash - 1)).ToLowerInvariant();
		string rest = slash < 0 ? "/" : path.Substring(slash).ToLowerInvariant();
		int status; string type; byte[] bytes;
		try
		{
			lock (polls) (status, type, bytes) = Route(host, rest, body, req.Headers["x-access-token"]);
		}
		catch (Exception e)
		{
			(status, type, bytes) = (400, "text/plain", Encoding.UTF8.GetBytes(e.Message));
		}
		Console.WriteLine(req.HttpMethod + " " + req.RawUrl + " -> " + status);
		try
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
		catch (Exception) { }
	}

	(int, string, byte[]) Route(string host, string path, string body, string token)
	{
		Match m = Feed.Match(path);
		if (host == "google.com" && path == "/") return Text(200, Page, "text/html");
		if (host == "content.example" && m.Success) return Text(200, feeds[m.Groups[2].Value]);
		if (host == "pollservice.example" && path.StartsWith("/polls/")) return PollService(path.Substring(7), body, token);
		if (ImageHosts.Contains(host) || path.EndsWith(".png") || path.EndsWith(".jpg") || path.EndsWith(".jpeg")) return (200, "image/png", png);
		return Text(404, "Not found", "text/plain");
	}

	(int, string, byte[]) PollService(string op, string body, string token)
	{
		switch (op)
		{
			case "getpolls":
				JsonArray campaigns = new JsonArray();
				foreach (JsonNode c in polls["Campaigns"].AsArray())
				{
					JsonObject campaign = c["Campaign"].DeepClone().AsObject();
					campaign["Polls"] = new JsonArray(c["Campaign"]["Polls"].AsArray().Select(p => (JsonNode)new JsonObject
					{
						["pollId"] = p["pollId"].DeepClone(), ["title"] = p["title"].DeepClone(), ["PollOptions"] = p["PollOptions"].DeepClone()
					}).ToArray());
					campaigns.Add(new JsonObject { ["Campaign"] = campaign });
				}
				return Json(new JsonObject { ["Campaigns"] = campaigns });
			case "getpolldetails":
				JsonNode poll = FindPoll(JsonNode.Parse(body)["pollId"]);
				return poll == null ? Text(404, "{\"error\":\"No such poll\"}") : Json(new JsonObject { ["Polls"] = poll.DeepClone() });
			case "getpollvote":
				poll = FindPoll(JsonNode.Parse(body)["pollId"]);
				if (poll == null) return Text(404, "{\"error\":\"No such poll\"}");
				JsonArray votes = new JsonArray();
				foreach (JsonNode choice in Choices(poll))
					votes.Add(new JsonObject { ["choiceID"] = choice["choiceID"].DeepClone(), ["votes"] = choice["votes"].DeepClone() });
				return Json(new JsonObject { ["pollId"] = poll["pollId"].DeepClone(), ["Votes"] = votes });
			case "v1/authpoll":
				// The x-signature header is not checked.
				string key = Guid.NewGuid().ToString("N");
				tokens.Add(key);
				return Text(200, key, "text/plain");
			case "v1/updatepollvote":
				if (string.IsNullOrEmpty(token) || !tokens.Contains(token)) return Text(401, "{\"error\":\"Unauthorized\"}");
				int counted = 0;
				foreach (JsonNode v in JsonNode.Parse(body)["Votes"].AsArray())
				{
					poll = FindPoll(v["pollId"]);
					JsonNode choice = poll == null ? null : Choices(poll).FirstOrDefault(ch => Str(ch["choiceID"]) == Str(v["choiceID"]));
					if (choice == null) continue;
					choice["votes"] = (int)choice["votes"] + int.Parse(Str(v["voteCount"]));
					counted++;
				}
				return Json(new JsonObject { ["status"] = "ok", ["counted"] = counted });
		}
		return Text(404, "{\"error\":\"Unknown call\"}");
	}

	JsonNode FindPoll(JsonNode id)
	{
		return polls["Campaigns"].AsArray().SelectMany(c => c["Campaign"]["Polls"].AsArray()).FirstOrDefault(p => Str(p["pollId"]) == Str(id));
	}

	static IEnumerable<JsonNode> Choices(JsonNode poll)
	{
		return poll["Questions"].AsArray().SelectMany(q => q["Choices"].AsArray());
	}

	static string Str(JsonNode n)
	{
		return n == null ? null : n.GetValueKind() == JsonValueKind.String ? (string)n : n.ToJsonString();
	}

	static (int, string, byte[]) Text(int status, string text, string type = "application/json")
	{
		return (status, type + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
	}

	static (int, string, byte[]) Json(JsonNode node)
	{
		return Text(200, node.ToJsonString());
	}

	// A blank (white) RGB PNG, written with our own chunk writer and zlib.
	static byte[] Png(int w, int h)
	{
		byte[] raw = new byte[h * (1 + w * 3)];
		for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % (1 + w * 3) == 0 ? 0 : 255);
		MemoryStream z = new MemoryStream();
		using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		Chunk(png, "IHDR", Be(w).Concat(Be(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
		Chunk(png, "IDAT", z.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream s, string type, byte[] data)
	{
		byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint crc = 0xFFFFFFFF;
		foreach (byte b in td)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
		}
		s.Write(Be(data.Length));
		s.Write(td);
		s.Write(Be((int)~crc));
	}

	static byte[] Be(int v)
	{
		return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
	}
}
