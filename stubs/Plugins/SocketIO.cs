// Stand-in for the UnitySocketIO client (this project's modified copy): a component on a WebSocket whose text frames are {"event":name,"data":value}.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using UnityEngine;

namespace SocketIO
{
	public class SocketIOEvent
	{
		public string name { get; set; }
		public JSONObject data { get; set; }
		public SocketIOEvent(string name) : this(name, null) { }
		public SocketIOEvent(string name, JSONObject data) { this.name = name; this.data = data; }
		public override string ToString() { return "SocketIOEvent: " + name + " " + data; }
	}

	/// <summary>
	/// The socket. Modestate: StartUp/StandBy move to TallyHo in Update once no connection is open or opening; Connect()
	/// leaves it at TallyHo. RestartNow (set by the game) drops the connection at the next Update. A connection lost
	/// after it opened sets ResetConnect and is reopened every reconnectDelay seconds until Close(). Events: "open" and
	/// "connect" when opened, each received frame by its event name, "close", and "error" (data: {"message":...}).
	/// Frames are read on a background task; handlers run in Update, on the engine's main loop.
	/// </summary>
	public class SocketIOComponent : MonoBehaviour
	{
		public string url = "";
		public float reconnectDelay = 2f;
		public ModeState Modestate;
		public bool ResetConnect;
		public bool RestartNow;

		readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
		readonly ConcurrentQueue<Report> inbox = new ConcurrentQueue<Report>();
		Connection current;
		bool wanted;          // Connect() was called and Close() was not
		float retryAt = -1f;

		public bool IsConnected { get { return current != null && current.opened; } }

		public void On(string ev, Action<SocketIOEvent> callback)
		{
			if (!handlers.TryGetValue(ev, out var list)) handlers[ev] = list = new List<Action<SocketIOEvent>>();
			list.Add(callback);
		}

		public void Off(string ev, Action<SocketIOEvent> callback)
		{
			if (handlers.TryGetValue(ev, out var list)) list.Remove(callback);
		}

		/// <summary>Removes every handler of every event.</summary>
		public void AllOff() { handlers.Clear(); }

		/// <summary>Opens a connection to url (http/https become ws/wss); one already open is dropped quietly first.</summary>
		public void Connect()
		{
			wanted = true;
			retryAt = -1f;
			Open();
		}

		/// <summary>Closes the connection for good (no reconnect); "close" follows once it is closed.</summary>
		public void Close()
		{
			wanted = false;
			retryAt = -1f;
			current?.Close();
		}

		public void Emit(string ev) { Emit(ev, null); }

		/// <summary>Sends {"event":ev,"data":data}; sent once the connection is open. Dropped (with a warning) when there is none.</summary>
		public void Emit(string ev, JSONObject data)
		{
			if (current == null) { Debug.LogWarning("[SocketIO] not connected, " + ev + " is not sent"); return; }
			var frame = new JsonObject { ["event"] = ev, ["data"] = data?.node?.DeepClone() };
			current.Send(frame.ToJsonString(JSONObject.Compact));
		}

		void Open()
		{
			Drop();
			current = new Connection(ToWebSocketUri(url), inbox);
			current.Start();
		}

		/// <summary>Ends the connection without any event.</summary>
		void Drop()
		{
			current?.Abort();
			current = null;
		}

		static Uri ToWebSocketUri(string address)
		{
			address = (address ?? "").Trim();
			if (address.StartsWith("http://", StringComparison.OrdinalIgnoreCase)) address = "ws://" + address.Substring(7);
			else if (address.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) address = "wss://" + address.Substring(8);
			else if (!address.Contains("://")) address = "ws://" + address;
			return new Uri(address);
		}

		void Update()
		{
			if (RestartNow)
			{
				RestartNow = false;
				wanted = false;
				retryAt = -1f;
				Drop();
			}
			if ((Modestate == ModeState.StartUp || Modestate == ModeState.StandBy) && current == null) Modestate = ModeState.TallyHo;
			if (wanted && current == null && retryAt >= 0f && Time.time >= retryAt)
			{
				retryAt = -1f;
				Open();
			}
			while (inbox.TryDequeue(out var report))
			{
				if (report.from != current) continue; // from a dropped connection
				Handle(report);
			}
		}

		void Handle(Report report)
		{
			switch (report.kind)
			{
				case ReportKind.Opened:
					Raise(new SocketIOEvent("open"));
					Raise(new SocketIOEvent("connect"));
					break;
				case ReportKind.Frame:
					JsonNode frame;
					try { frame = JsonNode.Parse(report.text); }
					catch (Exception e) { Debug.LogWarning("[SocketIO] bad frame: " + e.Message); break; }
					string ev = frame is JsonObject o && o["event"] is JsonValue v && v.TryGetValue(out string s) ? s : null;
					if (ev == null) { Debug.LogWarning("[SocketIO] frame without an event name: " + report.text); break; }
					Raise(new SocketIOEvent(ev, new JSONObject(frame["data"]?.DeepClone())));
					break;
				case ReportKind.Failed:
					Raise(new SocketIOEvent("error", new JSONObject(new JsonObject { ["message"] = report.text })));
					Ended(report.from.opened);
					break;
				case ReportKind.Closed:
					Ended(report.from.opened);
					break;
			}
		}

		/// <summary>The connection is over: "close" if it had opened, then a reconnect later unless Close() was called.</summary>
		void Ended(bool hadOpened)
		{
			current = null;
			if (hadOpened) Raise(new SocketIOEvent("close"));
			if (!wanted) return;
			if (hadOpened) ResetConnect = true;
			retryAt = Time.time + reconnectDelay;
		}

		void Raise(SocketIOEvent e)
		{
			if (!handlers.TryGetValue(e.name, out var list)) return;
			foreach (var handler in list.ToArray())
			{
				try { handler(e); }
				catch (Exception ex) { Debug.LogException(ex); }
			}
		}

		void OnDestroy()
		{
			wanted = false;
			Drop();
		}

		void OnApplicationQuit() { OnDestroy(); }

		enum ReportKind { Opened, Frame, Failed, Closed }

		/// <summary>What the background task saw, for Update to act on.</summary>
		struct Report
		{
			public Connection from;
			public ReportKind kind;
			public string text;
		}

		/// <summary>One WebSocket connection: connects, then receives on one task and sends on another.</summary>
		sealed class Connection
		{
			readonly Uri uri;
			readonly ConcurrentQueue<Report> inbox;
			readonly ClientWebSocket ws = new ClientWebSocket();
			readonly CancellationTokenSource cts = new CancellationTokenSource();
			readonly Channel<string> outbox = Channel.CreateUnbounded<string>();
			volatile bool closing, aborted;
			public volatile bool opened;

			public Connection(Uri uri, ConcurrentQueue<Report> inbox) { this.uri = uri; this.inbox = inbox; }

			void Post(ReportKind kind, string text = null) { if (!aborted) inbox.Enqueue(new Report { from = this, kind = kind, text = text }); }

			public void Start() { Task.Run(RunAsync); }

			public void Send(string text) { outbox.Writer.TryWrite(text); }

			/// <summary>A closing handshake, given two seconds.</summary>
			public void Close()
			{
				if (closing) return;
				closing = true;
				outbox.Writer.TryComplete();
				cts.CancelAfter(2000);
				if (!opened) { cts.Cancel(); return; }
				Task.Run(async () =>
				{
					try { await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", cts.Token); } catch { }
				});
			}

			public void Abort()
			{
				aborted = true;
				outbox.Writer.TryComplete();
				cts.Cancel();
			}

			async Task RunAsync()
			{
				try
				{
					await ws.ConnectAsync(uri, cts.Token);
					opened = true;
					Post(ReportKind.Opened);
					_ = Task.Run(SendLoopAsync);
					var buffer = new byte[8192];
					var message = new System.IO.MemoryStream();
					while (true)
					{
						var result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), cts.Token);
						if (result.MessageType == WebSocketMessageType.Close) break;
						message.Write(buffer, 0, result.Count);
						if (!result.EndOfMessage) continue;
						if (result.MessageType == WebSocketMessageType.Text) Post(ReportKind.Frame, Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length));
						message.SetLength(0);
					}
					Post(ReportKind.Closed);
				}
				catch (Exception e)
				{
					if (closing || aborted) Post(ReportKind.Closed);
					else Post(ReportKind.Failed, e.Message);
				}
				finally
				{
					outbox.Writer.TryComplete();
					if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived)
						try { await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(1)); } catch { }
					ws.Dispose();
				}
			}

			async Task SendLoopAsync()
			{
				try
				{
					await foreach (var text in outbox.Reader.ReadAllAsync(cts.Token))
						await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, cts.Token);
				}
				catch (Exception) { } // the receive task reports the failure
			}
		}
	}
}
