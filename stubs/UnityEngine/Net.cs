// Stand-in for the Unity engine: WWW (real HTTP through HttpClient, file:// from disk) and AssetBundle in the stand-in's own JSON format.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	/// <summary>Runs on a background task; isDone flips when it ends. error is null on success, else "404 Not Found" or the exception's message.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.All });

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		volatile bool done;
		byte[] data;
		string errorField;
		AssetBundle bundle;
		bool bundleMade;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Run(() => Fetch(postData, headers));
		}

		WWW(string url, Hash128 hash)
		{
			this.url = url;
			var cached = Caching.Get(url, hash);
			if (cached != null) { data = cached; done = true; return; }
			Run(async () =>
			{
				var body = await Fetch(null, null);
				if (errorField == null)
				{
					if (AssetBundle.IsValid(body, out string why)) Caching.Record(url, hash, body);
					else errorField = "The AssetBundle '" + url + "' could not be loaded: " + why;
				}
				return body;
			});
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, hash); }
		/// <summary>
		/// The crc argument is ignored here, in this overload and in the one taking a version; in
		/// Unity a nonzero CRC is compared with the content and a mismatch makes the load fail.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url, hash); }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, Hash128.FromVersion(version)); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, Hash128.FromVersion(version)); }

		public string url { get; }
		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		/// <summary>
		/// Only 0 while running and 1 when done; in Unity, progress rises through intermediate
		/// values as the download proceeds.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		/// <summary>
		/// Like progress, this gives only 0 or 1; Unity reports partial upload progress.
		/// </summary>
		public float uploadProgress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? errorField : null; } }
		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
		public int bytesDownloaded { get { return bytes.Length; } }
		public string text
		{
			get
			{
				var b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		/// <summary>The response headers, plus "STATUS" (e.g. "HTTP/1.1 200 OK"); empty for file:// URLs.</summary>
		public Dictionary<string, string> responseHeaders
		{
			get { lock (headers) return done ? new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase) : new Dictionary<string, string>(); }
		}
		/// <summary>The downloaded bytes read as a bundle (made once); null while running, on error, or when the bytes are not a bundle.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!done || errorField != null || data == null) return null;
				if (!bundleMade) { bundleMade = true; bundle = AssetBundle.Create(data, BundleName(url)); }
				return bundle;
			}
		}

		public void Dispose() { cancel.Cancel(); }

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e) { return s == null ? null : HttpUtility.UrlEncode(s, e); }
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e) { return s == null ? null : HttpUtility.UrlDecode(s, e); }

		void Run(Func<Task<byte[]>> work)
		{
			Task.Run(async () =>
			{
				try { data = await work(); }
				catch (OperationCanceledException) when (cancel.IsCancellationRequested) { errorField = "Aborted"; }
				catch (Exception e) { errorField = e.Message; }
				finally { done = true; }
			});
		}

		async Task<byte[]> Fetch(byte[] postData, Dictionary<string, string> requestHeaders)
		{
			if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				return await File.ReadAllBytesAsync(LocalPath(url), cancel.Token);
			using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
			{
				string contentType = "application/x-www-form-urlencoded";
				if (requestHeaders != null)
					foreach (var h in requestHeaders)
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using (var response = await client.SendAsync(request, cancel.Token))
				{
					var body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					string status = (int)response.StatusCode + " " + Reason(response);
					lock (headers)
					{
						headers["STATUS"] = "HTTP/" + response.Version + " " + status;
						foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
					}
					if (!response.IsSuccessStatusCode) errorField = status;
					return body;
				}
			}
		}

		static string Reason(HttpResponseMessage response)
		{
			if (!string.IsNullOrEmpty(response.ReasonPhrase)) return response.ReasonPhrase;
			var name = response.StatusCode.ToString();
			var sb = new StringBuilder();
			foreach (char c in name) { if (char.IsUpper(c) && sb.Length > 0) sb.Append(' '); sb.Append(c); }
			return sb.ToString();
		}

		// "file:///abs/path" gives "/abs/path"; "file://rel/path" gives "rel/path". Nothing is unescaped.
		internal static string LocalPath(string fileUrl)
		{
			string p = fileUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? fileUrl.Substring(7) : fileUrl.Substring(5);
			if (p.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase)) p = p.Substring(9);
			if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
			return p;
		}

		static string BundleName(string url)
		{
			string path = url.Split('?', '#')[0].TrimEnd('/');
			return path.Substring(path.LastIndexOf('/') + 1);
		}
	}

	/// <summary>
	/// A bundle is UTF-8 JSON: {"assets":[{"name":"assets/csv/map.asset","type":T,...},...]}, T one of TextAsset ("text" or base64 "bytes"),
	/// ScriptableObject ("json": the public fields; optional "class": the type name), Sprite, AudioClip ("length"), Texture2D ("width","height"),
	/// AssetBundleManifest ("bundles":{"name":"hash hex",...}).
	/// </summary>
	public class AssetBundle : Object
	{
		internal sealed class Entry
		{
			public string name, type;
			public JsonElement json;
			public string ShortName { get { return Path.GetFileNameWithoutExtension(name); } }
		}

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
		{
			IncludeFields = true,
			PropertyNameCaseInsensitive = true,
			NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
			Converters = { new JsonStringEnumConverter(), new LenientStringConverter() },
		};

		readonly List<Entry> entries;
		readonly Dictionary<Entry, Object> loaded = new Dictionary<Entry, Object>();
		bool unloaded;

		AssetBundle() { entries = new List<Entry>(); }
		AssetBundle(List<Entry> entries) { this.entries = entries; }

		internal static List<Entry> Parse(byte[] data)
		{
			if (data == null || data.Length == 0) throw new InvalidDataException("no data");
			int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			using (var doc = JsonDocument.Parse(new ReadOnlyMemory<byte>(data, skip, data.Length - skip)))
			{
				var root = doc.RootElement;
				if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("assets", out var assets) || assets.ValueKind != JsonValueKind.Array)
					throw new InvalidDataException("not a bundle: no \"assets\" array");
				var list = new List<Entry>();
				foreach (var e in assets.EnumerateArray())
				{
					string name = Str(e, "name"), type = Str(e, "type");
					if (name == null || type == null) throw new InvalidDataException("an asset without \"name\" or \"type\"");
					list.Add(new Entry { name = name, type = type, json = e.Clone() });
				}
				return list;
			}
		}

		internal static bool IsValid(byte[] data, out string why)
		{
			try { Parse(data); why = null; return true; }
			catch (Exception e) { why = e.Message; return false; }
		}

		internal static AssetBundle Create(byte[] data, string name)
		{
			try { return new AssetBundle(Parse(data)) { name = name ?? "" }; }
			catch (Exception e) { Debug.LogError("AssetBundle '" + name + "' could not be loaded: " + e.Message); return null; }
		}

		public static AssetBundle LoadFromMemory(byte[] binary) { return Create(binary, ""); }
		/// <summary>
		/// The crc argument is ignored here; Unity checks a nonzero CRC against the data and fails
		/// the load on mismatch.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return Create(binary, ""); }
		/// <summary>
		/// The bundle is parsed before this returns, so isDone is already true; in Unity the load
		/// runs in the background and isDone turns true later.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary), isDone = true }; }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return LoadFromMemoryAsync(binary); }

		public string[] GetAllAssetNames() { return entries.Select(e => e.name).ToArray(); }
		public bool Contains(string name) { return Find(name) != null; }

		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		/// <summary>By full name or file name (with or without extension), ignoring case; null when missing or of another type.</summary>
		public Object LoadAsset(string name, Type type)
		{
			if (type == null) throw new ArgumentNullException(nameof(type));
			if (unloaded) throw new NullReferenceException("The AssetBundle '" + this.name + "' has been unloaded.");
			var entry = Find(name);
			if (entry == null) return null;
			if (loaded.TryGetValue(entry, out var have) && have != null && type.IsInstanceOfType(have)) return have;
			var clr = ClrType(entry, type);
			if (clr == null || !type.IsAssignableFrom(clr)) return null;
			var obj = Make(entry, clr);
			if (obj != null) loaded[entry] = obj;
			return obj;
		}

		/// <summary>Marks the bundle unloaded (it then compares equal to null); with true, also destroys the assets loaded from it.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (var o in loaded.Values) o.destroyed = true;
			loaded.Clear();
			unloaded = true;
			destroyed = true;
		}

		Entry Find(string name)
		{
			if (name == null) return null;
			return entries.FirstOrDefault(e => string.Equals(e.name, name, StringComparison.OrdinalIgnoreCase))
				?? entries.FirstOrDefault(e => string.Equals(e.ShortName, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(e.name), name, StringComparison.OrdinalIgnoreCase));
		}

		static Type ClrType(Entry entry, Type requested)
		{
			switch (entry.type)
			{
				case "TextAsset": return typeof(TextAsset);
				case "Sprite": return typeof(Sprite);
				case "AudioClip": return typeof(AudioClip);
				case "Texture2D": return typeof(Texture2D);
				case "AssetBundleManifest": return typeof(AssetBundleManifest);
				case "ScriptableObject":
					string cls = Str(entry.json, "class");
					if (cls != null) return FindScriptableType(cls);
					if (typeof(ScriptableObject).IsAssignableFrom(requested) && !requested.IsAbstract) return requested;
					return typeof(ScriptableObject);
				default: return null;
			}
		}

		static Object Make(Entry entry, Type clr)
		{
			var j = entry.json;
			switch (entry.type)
			{
				case "TextAsset":
					string b64 = Str(j, "bytes");
					return TextAsset.FromBytes(b64 != null ? Convert.FromBase64String(b64) : Encoding.UTF8.GetBytes(Str(j, "text") ?? ""), entry.ShortName);
				case "Sprite": return Sprite.Blank(entry.ShortName);
				case "AudioClip": return AudioClip.Create(entry.ShortName, Num(j, "length"));
				case "Texture2D": return new Texture2D((int)Num(j, "width"), (int)Num(j, "height")) { name = entry.ShortName };
				case "AssetBundleManifest": return AssetBundleManifest.From(j.TryGetProperty("bundles", out var b) ? b : default(JsonElement));
				case "ScriptableObject":
					var so = ScriptableObject.CreateInstance(clr);
					so.name = entry.ShortName;
					if (j.TryGetProperty("json", out var fields)) Populate(so, fields, entry.name);
					return so;
				default: return null;
			}
		}

		static void Populate(object target, JsonElement json, string assetName)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			foreach (var f in SerializedFields(target.GetType()))
			{
				if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				foreach (var p in json.EnumerateObject())
				{
					if (!string.Equals(p.Name, f.Name, StringComparison.OrdinalIgnoreCase)) continue;
					try { f.SetValue(target, p.Value.Deserialize(f.FieldType, jsonOptions)); }
					catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException)
					{
						Debug.LogError("AssetBundle: " + assetName + ": field " + f.Name + ": " + e.Message);
					}
					break;
				}
			}
		}

		static Type FindScriptableType(string name)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = a.GetType(name, false);
				if (t != null && typeof(ScriptableObject).IsAssignableFrom(t)) return t;
			}
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				var t = types.FirstOrDefault(x => x.Name == name && typeof(ScriptableObject).IsAssignableFrom(x));
				if (t != null) return t;
			}
			return null;
		}

		internal static string Str(JsonElement e, string key)
		{
			return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
		}
		static float Num(JsonElement e, string key)
		{
			return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : 0f;
		}

		// Accepts numbers and booleans where a string is wanted, as Unity's text data would.
		sealed class LenientStringConverter : JsonConverter<string>
		{
			public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				switch (reader.TokenType)
				{
					case JsonTokenType.String: return reader.GetString();
					case JsonTokenType.Number: return Encoding.UTF8.GetString(reader.HasValueSequence ? reader.ValueSequence.ToArray() : reader.ValueSpan.ToArray());
					case JsonTokenType.True: return "True";
					case JsonTokenType.False: return "False";
					default: using (var d = JsonDocument.ParseValue(ref reader)) return d.RootElement.GetRawText();
				}
			}
			public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options) { writer.WriteStringValue(value); }
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleManifest : Object
	{
		readonly List<KeyValuePair<string, Hash128>> bundles = new List<KeyValuePair<string, Hash128>>();

		AssetBundleManifest() { name = "AssetBundleManifest"; }

		internal static AssetBundleManifest From(JsonElement map)
		{
			var m = new AssetBundleManifest();
			if (map.ValueKind == JsonValueKind.Object)
				foreach (var p in map.EnumerateObject())
					m.bundles.Add(new KeyValuePair<string, Hash128>(p.Name, Hash128.Parse(p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText())));
			return m;
		}

		public string[] GetAllAssetBundles() { return bundles.Select(b => b.Key).ToArray(); }
		/// <summary>
		/// Always empty here; Unity lists the bundles that have variants.
		/// </summary>
		public string[] GetAllAssetBundlesWithVariant() { return new string[0]; }
		/// <summary>The zero hash for an unknown name.</summary>
		public Hash128 GetAssetBundleHash(string assetBundleName) { return bundles.FirstOrDefault(b => b.Key == assetBundleName).Value; }
		/// <summary>
		/// Both dependency queries always give an empty array here, whatever the manifest holds;
		/// Unity returns the dependencies recorded in the manifest.
		/// </summary>
		public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
		public string[] GetDirectDependencies(string assetBundleName) { return new string[0]; }
	}
}
