// Stand-in for the game's HTTP and realtime server: HTTP commands and a WebSocket at /realtime on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Vellatix.GameServerStub
{
	public class Server
	{
		class Conn
		{
			public WebSocket ws;
			public string pid;
			public readonly HashSet<string> groups = new();
			public readonly SemaphoreSlim sending = new(1, 1);
		}

		readonly HttpListener _listener = new();
		readonly ConcurrentDictionary<Conn, byte> _conns = new();

		public Game game { get; }

		Server(Seed seed)
		{
			game = new Game(seed);
			game.toClan = (clan, name, data) => Send(_conns.Keys.Where(k => clan.members.Any(m => m.id == k.pid)), name, data);
			game.toGroup = (gid, name, data) => Send(_conns.Keys.Where(k => { lock(k.groups) return k.groups.Contains(gid); }), name, data);
			game.isOnline = pid => _conns.Keys.Any(k => k.pid == pid);
		}

		public static Server Start(int port, string seedPath = null)
		{
			seedPath ??= Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "seed.json");
			var options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
			var server = new Server(JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), options));
			server._listener.Prefixes.Add($"http://127.0.0.1:{port}/");
			server._listener.Start();
			_ = server.Loop();
			return server;
		}

		public void Stop()
		{
			foreach(var c in _conns.Keys) c.ws.Abort();
			_listener.Stop();
			_listener.Close();
		}

		async Task Loop()
		{
			while(_listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await _listener.GetContextAsync(); }
				catch(Exception e) when(e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
				_ = Task.Run(() => Serve(ctx));
			}
		}

		async Task Serve(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			try
			{
				if(path == "/realtime")
				{
					if(ctx.Request.IsWebSocketRequest) await Realtime(ctx);
					else Write(ctx, 400, "text/plain", "WebSocket expected");
					return;
				}
				string body;
				using(var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = await reader.ReadToEndAsync();
				JsonObject req;
				try { req = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject; }
				catch(JsonException) { req = null; }
				var resp = req == null ? J.Error(100, "Malformed request") : game.Handle(path, req);
				if(resp == null)
				{
					Write(ctx, 404, "text/plain", "Unknown command " + path);
					return;
				}
				Console.WriteLine(path + (resp["error"] is JsonObject err ? " -> error " + err.ToJsonString() : " -> ok"));
				Write(ctx, 200, "application/json", resp.ToJsonString());
			}
			catch(Exception e)
			{
				Console.WriteLine(path + " -> " + e);
				try { Write(ctx, 500, "text/plain", e.Message); } catch(Exception) { }
			}
		}

		static void Write(HttpListenerContext ctx, int status, string type, string text)
		{
			var bytes = Encoding.UTF8.GetBytes(text);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type + "; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		#region Realtime

		async Task Realtime(HttpListenerContext ctx)
		{
			var conn = new Conn { pid = ctx.Request.QueryString["pid"] };
			conn.ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
			_conns[conn] = 0;
			Console.WriteLine("/realtime <- " + conn.pid);
			ToClanmates(conn, "online");
			var buffer = new byte[8192];
			try
			{
				while(conn.ws.State == WebSocketState.Open)
				{
					using var message = new MemoryStream();
					WebSocketReceiveResult r;
					do
					{
						r = await conn.ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
						message.Write(buffer, 0, r.Count);
					}
					while(!r.EndOfMessage && r.MessageType != WebSocketMessageType.Close);
					if(r.MessageType == WebSocketMessageType.Close)
					{
						await conn.ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
						break;
					}
					Receive(conn, Encoding.UTF8.GetString(message.ToArray()));
				}
			}
			catch(Exception e) when(e is WebSocketException || e is HttpListenerException || e is ObjectDisposedException || e is OperationCanceledException) { }
			finally
			{
				_conns.TryRemove(conn, out _);
				ToClanmates(conn, "offline");
				conn.ws.Dispose();
			}
		}

		void Receive(Conn conn, string text)
		{
			JsonObject m;
			try { m = JsonNode.Parse(text) as JsonObject; }
			catch(JsonException) { return; }
			if(m != null && J.Str(m, "name") == "joinGroup" && m["data"] is JsonObject data && J.Str(data, "gid") is string gid)
			{
				lock(conn.groups) conn.groups.Add(gid);
			}
		}

		void ToClanmates(Conn conn, string name)
		{
			var mates = game.ClanmatesOf(conn.pid);
			Send(_conns.Keys.Where(k => k != conn && mates.Contains(k.pid)), name, new JsonObject { ["id"] = conn.pid });
		}

		void Send(IEnumerable<Conn> to, string name, JsonObject data)
		{
			var bytes = Encoding.UTF8.GetBytes(new JsonObject { ["name"] = name, ["data"] = data }.ToJsonString());
			foreach(var conn in to.ToList()) _ = SendAsync(conn, bytes);
		}

		static async Task SendAsync(Conn conn, byte[] bytes)
		{
			await conn.sending.WaitAsync();
			try
			{
				if(conn.ws.State == WebSocketState.Open) await conn.ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
			}
			catch(Exception e) when(e is WebSocketException || e is ObjectDisposedException || e is HttpListenerException) { }
			finally { conn.sending.Release(); }
		}

		#endregion
	}
}
