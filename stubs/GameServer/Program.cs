// Game server stand-in: HTTP on 127.0.0.1 for the game client (the API and the asset bundles).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public static class Program
	{
		// node_head.resource; the bundles are served under Android/RESOURCE/
		public const int Resource = 1;

		public static readonly object StateLock = new object();

		// a test's own hook on the reply's JSON (a broken reply for the client's error paths); null in a run
		public static Func<string, string> ReplyHook;
		static string apiPath, bundlePath, requestKey, responseKey;

		public static int Main(string[] args)
		{
			HttpListener listener;
			try
			{
				listener = Start(args.Length > 0 ? args[0] : Env("GAME_SERVER_DATA", Path.Combine(AppContext.BaseDirectory, "data")));
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[server] cannot start: " + e.Message);
				return 1;
			}

			CancellationTokenSource stop = new CancellationTokenSource();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Cancel(); };
			using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Cancel(); });
			WatchStdin(stop);
			Serve(listener, stop.Token);
			Console.WriteLine("[server] stopped");
			return 0;
		}

		/// <summary>
		/// Reads the settings and the data and starts listening (the host or a test then calls Serve).
		/// </summary>
		public static HttpListener Start(string dataDir)
		{
			string root = Env("GAME_ROOT", "http://127.0.0.1:8765/");
			if (!root.EndsWith("/")) root += "/";
			Uri api = new Uri(root + "obt_main/api/");
			Uri bundles = new Uri(Env("GAME_ASSETBUNDLE_ROOT", root + "asset_bundle/"));
			requestKey = Env("GAME_REQUEST_KEY", "0123456789abcdef");
			responseKey = Env("GAME_RESPONSE_KEY", "0123456789abcdef");
			string masterKey = Env("GAME_MASTERDATA_KEY", "0123456789abcdef");
			apiPath = api.AbsolutePath.TrimEnd('/');
			Socket.Url = root + "socket/";
			Socket.Path = new Uri(Socket.Url).AbsolutePath.TrimEnd('/');
			bundlePath = bundles.AbsolutePath.TrimEnd('/') + "/Android/" + Resource + "/";

			HttpListener listener = new HttpListener();
			List<string> prefixes = new List<string>();
			foreach (string key in new[] { requestKey, responseKey, masterKey }) Crypto.Key(key);
			Data.Load(dataDir);
			Player.LoadSeed(Path.Combine(dataDir, "player.json"));
			Bundles.Build(dataDir, masterKey);
			foreach (Uri uri in new[] { api, bundles, new Uri(Socket.Url) })
			{
				string prefix = uri.GetLeftPart(UriPartial.Authority) + "/";
				if (!prefixes.Contains(prefix))
				{
					prefixes.Add(prefix);
					listener.Prefixes.Add(prefix);
				}
			}
			listener.Start();
			Console.WriteLine("[server] listening on " + string.Join(" ", prefixes));
			return listener;
		}

		/// <summary>
		/// Answers requests until the token is cancelled.
		/// </summary>
		public static void Serve(HttpListener listener, CancellationToken stop)
		{
			Task stopped = Task.Delay(Timeout.Infinite, stop).ContinueWith(t => { });
			while (true)
			{
				Task<HttpListenerContext> next = listener.GetContextAsync();
				if (Task.WhenAny(next, stopped).Result == stopped) break;
				HttpListenerContext context = next.Result;
				Task.Run(() => Handle(context));
			}
			listener.Close();
		}

		/// <summary>
		/// Stdin closing (or a "quit" line) stops the server; stdin on /dev/null is not watched, so a
		/// server started in the background keeps running.
		/// </summary>
		static void WatchStdin(CancellationTokenSource someStop)
		{
			try
			{
				FileSystemInfo target = File.ResolveLinkTarget("/proc/self/fd/0", true);
				if (target != null && target.FullName == "/dev/null") return;
			}
			catch (Exception) { }
			Thread thread = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit") { }
				someStop.Cancel();
			});
			thread.IsBackground = true;
			thread.Start();
		}

		static void Handle(HttpListenerContext someContext)
		{
			HttpListenerRequest request = someContext.Request;
			HttpListenerResponse response = someContext.Response;
			try
			{
				string path = request.Url.AbsolutePath;
				byte[] file;
				if (request.IsWebSocketRequest && path.TrimEnd('/') == Socket.Path)
				{
					_ = Socket.Run(someContext);
				}
				else if (request.HttpMethod == "POST" && path.TrimEnd('/') == apiPath)
				{
					MemoryStream body = new MemoryStream();
					request.InputStream.CopyTo(body);
					byte[] reply = Api(body.ToArray());
					Send(response, reply == null ? 400 : 200, reply ?? new byte[0]);
				}
				else if (request.HttpMethod == "GET" && path.StartsWith(bundlePath) && Bundles.Files.TryGetValue(path.Substring(bundlePath.Length), out file))
				{
					Console.WriteLine("[server] GET " + path);
					Send(response, 200, file);
				}
				else
				{
					Console.WriteLine("[server] " + request.HttpMethod + " " + path + " 404");
					Send(response, 404, new byte[0]);
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("[server] error: " + e);
				try { Send(response, 500, new byte[0]); } catch (Exception) { }
			}
		}

		static void Send(HttpListenerResponse someResponse, int someStatus, byte[] someBody)
		{
			someResponse.StatusCode = someStatus;
			someResponse.ContentType = "application/octet-stream";
			someResponse.ContentLength64 = someBody.Length;
			someResponse.OutputStream.Write(someBody, 0, someBody.Length);
			someResponse.Close();
		}

		// decrypts and reads one request, answers it, and returns the encrypted reply (null: unreadable)
		static byte[] Api(byte[] someBody)
		{
			string json;
			try
			{
				json = Crypto.Unframe(Crypto.Decrypt(someBody, requestKey));
			}
			catch (Exception e)
			{
				Console.WriteLine("[server] unreadable request (" + someBody.Length + " bytes): " + e.Message);
				return null;
			}
			string reply;
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement root = doc.RootElement;
				JsonElement param = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("node_param", out JsonElement p) ? p : root;
				string code = Str(param, "code") ?? string.Empty;
				string sid = Str(param, "sid") ?? Str(root, "sid") ?? string.Empty;
				Console.WriteLine("[server] " + code + " sid=" + sid);
				// written inside the lock: answers may read the state (and the request) lazily
				lock (StateLock)
				{
					reply = JsonSerializer.Serialize(Dispatch(code, sid, param), Bundles.JsonOptions);
				}
			}
			if (ReplyHook != null) reply = ReplyHook(reply);
			return Crypto.Encrypt(Crypto.Frame(reply), responseKey);
		}

		static object Dispatch(string someCode, string someSid, JsonElement someParam)
		{
			Player player = Player.Find(someSid);
			object data;
			if (player == null && !Codes.WithoutAccount.Contains(someCode))
			{
				data = new Refusal(1, "no account for this sid");
			}
			else
			{
				Func<Player, JsonElement, object> handler;
				data = Codes.Table.TryGetValue(someCode, out handler) ? handler(player, someParam) : new Refusal(1, "no answer for this code");
			}
			if (data is Refusal refusal)
			{
				Console.WriteLine("[server] " + someCode + " refused: " + refusal.Message);
				return new { node_error = new { code = new[] { refusal.Code }, message = new[] { refusal.Message } } };
			}
			// after usr1210 / usr1240 the sid may have an account now
			player = Player.Find(someSid) ?? Player.Seed;
			return new { node_head = player.Head(), node_data = data };
		}

		// a member of a JSON object as a string (numbers as written), or null
		public static string Str(JsonElement someObject, string someName)
		{
			if (someObject.ValueKind != JsonValueKind.Object || !someObject.TryGetProperty(someName, out JsonElement value)) return null;
			return value.ValueKind == JsonValueKind.String ? value.GetString() : value.ValueKind == JsonValueKind.Number ? value.GetRawText() : null;
		}

		static string Env(string someName, string someDefault)
		{
			string value = Environment.GetEnvironmentVariable(someName);
			return string.IsNullOrEmpty(value) ? someDefault : value;
		}
	}
}
