// Stand-in for the game's server (server time and the rank list): a small HTTP server on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace Stubs
{
	public static class GameServer
	{
		class Player { public string imie, name; public int score; }

		static HttpListener listener;
		static readonly List<Player> players = new List<Player>();
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// Starts the server on a free port and returns its base URL.
		public static string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			HttpListener l = listener;
			new Thread(() => Serve(l)) { IsBackground = true, Name = "GameServer" }.Start();
			return url;
		}

		public static void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
		}

		static void Serve(HttpListener l)
		{
			while (l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); } catch (Exception) { return; }
				string body, type = "application/json";
				string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
				if (path.EndsWith("/time")) { body = DateTime.Now.ToString("yyyy-MM-dd H:mm:ss"); type = "text/plain"; }
				else if (path.EndsWith("/rank") && ctx.Request.HttpMethod == "POST")
				{
					string form = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
					var f = System.Web.HttpUtility.ParseQueryString(form);
					body = Rank(f["imie"], f["name"], f["score"]);
				}
				else { ctx.Response.StatusCode = 404; body = "not found"; type = "text/plain"; }
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				ctx.Response.ContentType = type + "; charset=utf-8";
				ctx.Response.ContentLength64 = bytes.Length;
				try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); } catch (Exception) { }
			}
		}

		static string Rank(string imie, string name, string scoreText)
		{
			if (string.IsNullOrEmpty(name) || !int.TryParse(scoreText, out int score))
				return JsonSerializer.Serialize(new Dictionary<string, string> { { "ret", "1" }, { "desc", string.IsNullOrEmpty(name) ? "no name" : "no score" } }, json);
			lock (players)
			{
				Player me = players.FirstOrDefault(p => p.imie == imie);
				if (me == null) players.Add(me = new Player { imie = imie });
				me.name = name;
				if (score > me.score) me.score = score;
				List<Player> order = players.OrderByDescending(p => p.score).ToList();
				int mine = order.IndexOf(me);
				Func<int, Dictionary<string, string>> entry = i => new Dictionary<string, string> {
					{ "flag", order[i] == me ? "1" : "0" }, { "rank", (i + 1).ToString() }, { "name", order[i].name }, { "score", order[i].score.ToString() } };
				var result = new Dictionary<string, object> {
					{ "ret", "0" }, { "desc", "ok" }, { "code", "0" },
					{ "toplist", Enumerable.Range(0, Math.Min(10, order.Count)).Select(entry).ToList() },
					{ "rangelist", Enumerable.Range(Math.Max(0, mine - 2), Math.Min(order.Count, mine + 3) - Math.Max(0, mine - 2)).Select(entry).ToList() } };
				return JsonSerializer.Serialize(result, json);
			}
		}
	}
}
