// Stand-in for the socket.io client plug-in (SocketIO): a WebSocket client whose text frames are JSON {"name": event, "data": {...}}
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace SocketIO
{
	public class JSONObject
	{
		readonly string _json;

		internal JSONObject(string json) { _json = json; }

		public JSONObject(Dictionary<string, string> fields) { _json = JsonSerializer.Serialize(fields); }

		public override string ToString() { return _json; }
	}

	public class SocketIOEvent
	{
		public string name { get; private set; }
		public JSONObject data { get; private set; }

		public SocketIOEvent(string name, JSONObject data = null)
		{
			this.name = name;
			this.data = data;
		}

		public override string ToString() { return "SocketIOEvent " + name + " " + data; }
	}

	public class SocketIOComponent : MonoBehaviour
	{
		public string url;

		readonly Dictionary<string, List<Action<SocketIOEvent>>> _handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
		readonly ConcurrentQueue<SocketIOEvent> _received = new ConcurrentQueue<SocketIOEvent>();
		volatile ClientWebSocket _ws;
		CancellationTokenSource _cts;
		Task _sending = Task.CompletedTask;
		volatile bool _connected;

		public bool IsConnected { get { return _connected; } }

		public void Init()
		{
			Close();
			_handlers.Clear();
		}

		public void On(string ev, Action<SocketIOEvent> callback)
		{
			if (!_handlers.TryGetValue(ev, out var list))
				_handlers[ev] = list = new List<Action<SocketIOEvent>>();
			list.Add(callback);
		}

		public void Connect()
		{
			Close();
			var ws = _ws = new ClientWebSocket();
			_cts = new CancellationTokenSource();
			var uri = new Uri(url);
			var token = _cts.Token;
			Task.Run(() => Receive(ws, uri, token));
		}

		public void Emit(string ev, JSONObject data)
		{
			var ws = _ws;
			if (!_connected || ws == null) return;
			// Frames are plain JSON objects holding name and data, not Socket.IO protocol packets,
			// so a real socket.io server will not understand them.
			var frame = Encoding.UTF8.GetBytes("{\"name\":" + JsonSerializer.Serialize(ev) + ",\"data\":" + (data != null ? data.ToString() : "{}") + "}");
			var token = _cts.Token;
			_sending = _sending.ContinueWith(_ => ws.SendAsync(frame, WebSocketMessageType.Text, true, token)).Unwrap();
		}

		async Task Receive(ClientWebSocket ws, Uri uri, CancellationToken token)
		{
			try {
				await ws.ConnectAsync(uri, token);
				_connected = true;
				_received.Enqueue(new SocketIOEvent("open"));
				var buffer = new byte[8192];
				var message = new MemoryStream();
				while (ws.State == WebSocketState.Open) {
					var r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), token);
					if (r.MessageType == WebSocketMessageType.Close) break;
					message.Write(buffer, 0, r.Count);
					if (!r.EndOfMessage) continue;
					using (var doc = JsonDocument.Parse(message.ToArray())) {
						var root = doc.RootElement;
						var data = root.TryGetProperty("data", out var d) ? new JSONObject(d.GetRawText()) : null;
						_received.Enqueue(new SocketIOEvent(root.GetProperty("name").GetString(), data));
					}
					message.SetLength(0);
				}
			} catch (Exception e) {
				if (token.IsCancellationRequested) return;
				_received.Enqueue(new SocketIOEvent("error", new JSONObject(new Dictionary<string, string> { { "message", e.Message } })));
			}
			if (ws != _ws || token.IsCancellationRequested) return;
			_connected = false;
			_received.Enqueue(new SocketIOEvent("close"));
		}

		void Close()
		{
			_connected = false;
			if (_ws == null) return;
			_cts.Cancel();
			_ws.Dispose();
			_ws = null;
		}

		void Update()
		{
			while (_received.TryDequeue(out var ev)) {
				if (_handlers.TryGetValue(ev.name, out var list))
					foreach (var handler in list.ToArray())
						handler(ev);
			}
		}

		void OnDestroy()
		{
			Close();
		}
	}
}
