// Game server stand-in: the online match socket, WebSocket text frames {"event":name,"data":{...}} (SocketManager's handshake, mbt3110 pushes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public static class Socket
	{
		// the endpoint wsc1210 hands out (GAME_ROOT + "socket/"), and its path
		public static string Url = string.Empty, Path = string.Empty;

		class Session
		{
			public WebSocket ws;
			public string guid;
			public Task sending = Task.CompletedTask;
		}

		// guid → its logged-in socket; guarded by Program.StateLock
		static readonly Dictionary<string, Session> byGuid = new Dictionary<string, Session>();

		public static bool IsBound(Player p) => byGuid.ContainsKey(p.guid);

		// serves one WebSocket connection until it closes
		public static async Task Run(HttpListenerContext someContext)
		{
			Session s = new Session();
			byte[] buffer = new byte[8192];
			MemoryStream message = new MemoryStream();
			try
			{
				s.ws = (await someContext.AcceptWebSocketAsync(null)).WebSocket;
				Console.WriteLine("[server] socket open");
				while (s.ws.State == WebSocketState.Open)
				{
					WebSocketReceiveResult r = await s.ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (r.MessageType == WebSocketMessageType.Close) break;
					message.Write(buffer, 0, r.Count);
					if (r.EndOfMessage)
					{
						Receive(s, Encoding.UTF8.GetString(message.ToArray()));
						message.SetLength(0);
					}
				}
				await s.ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
			}
			catch (Exception e)
			{
				Console.WriteLine("[server] socket: " + e.Message);
			}
			lock (Program.StateLock)
			{
				if (s.guid != null && byGuid.GetValueOrDefault(s.guid) == s) byGuid.Remove(s.guid);
			}
			Console.WriteLine("[server] socket closed" + (s.guid != null ? " (" + s.guid + ")" : string.Empty));
		}

		// png2110 → png3110 {}; wsc2110 {pass} (from wsc1210) → wsc3110 {error: 0, guid}, a wrong pass {error: -1}
		static void Receive(Session s, string someText)
		{
			JsonObject frame = null;
			try
			{
				frame = JsonNode.Parse(someText) as JsonObject;
			}
			catch (Exception) { }
			string name = Data.Text(frame, "event"), pass = Data.Text(frame?["data"], "pass");
			Console.WriteLine("[server] socket " + name);
			lock (Program.StateLock)
			{
				if (name == "png2110") Send(s, "png3110", new JsonObject());
				if (name != "wsc2110") return;
				Player p = pass.Length == 0 ? null : Player.All.FirstOrDefault(x => x.socket_pass == pass);
				if (p != null) byGuid[s.guid = p.guid] = s;
				Send(s, "wsc3110", p != null ? new JsonObject { ["error"] = 0, ["guid"] = p.guid } : new JsonObject { ["error"] = -1 });
			}
		}

		// sends an event to the player's socket, if one is logged in
		public static void Send(Player p, string someEvent, JsonNode someData)
		{
			if (byGuid.TryGetValue(p.guid, out Session s)) Send(s, someEvent, someData);
		}

		static void Send(Session s, string someEvent, JsonNode someData)
		{
			byte[] text = Encoding.UTF8.GetBytes(new JsonObject { ["event"] = someEvent, ["data"] = someData }.ToJsonString(Bundles.JsonOptions));
			// one send at a time, in order
			lock (s)
			{
				s.sending = s.sending.ContinueWith(_ => SendNow(s, text)).Unwrap();
			}
		}

		static async Task SendNow(Session s, byte[] someText)
		{
			try
			{
				await s.ws.SendAsync(new ArraySegment<byte>(someText), WebSocketMessageType.Text, true, CancellationToken.None);
			}
			catch (Exception e)
			{
				Console.WriteLine("[server] socket send: " + e.Message);
			}
		}
	}
}
