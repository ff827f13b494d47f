// Stands in for the Unity engine API: WWW (file:// from disk, http(s) sent to GAME_SERVER), and routes .NET WebRequest there too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using StandIn;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

		public string url { get; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone => true;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			try
			{
				var uri = new Uri(url);
				// "file:///" + an absolute path gives four slashes, which the engine reads as that path.
				if (uri.IsFile) bytes = File.ReadAllBytes("/" + Uri.UnescapeDataString(url.Substring(5)).TrimStart('/'));
				else
				{
					var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, WebRedirect.Rewrite(uri));
					if (postData != null) req.Content = new ByteArrayContent(postData);
					if (headers != null)
						foreach (var h in headers)
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using var res = client.Send(req);
					var ms = new MemoryStream();
					res.Content.ReadAsStream().CopyTo(ms);
					bytes = ms.ToArray();
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { error = "Couldn't open file " + url; }
			catch (Exception e) { error = e is WebException ? "Cannot resolve destination host" : e.Message; }
		}

		public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
		public Texture2D texture { get { var t = new Texture2D(8, 8); t.LoadImage(bytes); return t; } }
		public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
		public void Dispose() { }
	}
}

namespace StandIn
{
#pragma warning disable SYSLIB0014
	sealed class WebRedirect : IWebRequestCreate
	{
		// .NET's own requests (the Loader's downloads) go through Rewrite too; a prefix already registered stays as it is.
		internal static void Register()
		{
			WebRequest.RegisterPrefix("http://", new WebRedirect());
			WebRequest.RegisterPrefix("https://", new WebRedirect());
		}
		public WebRequest Create(Uri uri) => WebRequest.CreateDefault(Rewrite(uri));
		internal static Uri Rewrite(Uri uri)
		{
			// Unset: port 0 of this machine, where nothing can listen, so a request fails when it is sent, as offline.
			var server = Settings.Get("GAME_SERVER", null) ?? "http://127.0.0.1:0";
			return new Uri(server.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery);
		}
	}
}
