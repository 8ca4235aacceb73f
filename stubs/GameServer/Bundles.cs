// Game server stand-in: builds the asset bundles, in the engine stand-in's JSON format, from data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Bundles
	{
		public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// bundle name → served bytes; "Android" is the manifest
		public static readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

		static readonly SortedDictionary<string, string> hashes = new SortedDictionary<string, string>(StringComparer.Ordinal);

		/// <summary>
		/// csv: data/csv/*.json (ScriptableObjects); text: data/text/*.txt|*.json (TextAssets); the
		/// sprite and clip names from data/assets.json, plus the card sprites named by cardstatus.
		/// csv and text are wrapped and encrypted with the master data key.
		/// </summary>
		public static void Build(string someDataDir, string someMasterKey)
		{
			JsonArray csv = new JsonArray();
			foreach (string path in Sorted(Path.Combine(someDataDir, "csv"), "*.json"))
			{
				JsonObject entry = Entry("assets/csv/" + Path.GetFileNameWithoutExtension(path) + ".asset", "ScriptableObject");
				entry["json"] = JsonNode.Parse(File.ReadAllText(path));
				csv.Add(entry);
			}
			Add("csv", csv, someMasterKey);

			JsonArray text = new JsonArray();
			foreach (string path in Sorted(Path.Combine(someDataDir, "text"), "*.*"))
			{
				string ext = Path.GetExtension(path);
				if (ext != ".txt" && ext != ".json") continue;
				JsonObject entry = Entry("assets/text/" + Path.GetFileName(path), "TextAsset");
				entry["text"] = File.ReadAllText(path);
				text.Add(entry);
			}
			Add("text", text, someMasterKey);

			JsonObject names = JsonNode.Parse(File.ReadAllText(Path.Combine(someDataDir, "assets.json"))).AsObject();
			List<string> cards = CardSprites(Path.Combine(someDataDir, "csv", "cardstatus.json"));
			foreach (string bundle in new[] { "card", "job", "enemy", "image" })
			{
				IEnumerable<string> list = names[bundle] is JsonArray a ? a.Select(n => (string)n) : new string[0];
				if (bundle == "card") list = cards.Concat(list);
				JsonArray sprites = new JsonArray();
				foreach (string name in list.Distinct()) sprites.Add(Entry("assets/" + bundle + "/" + name + ".png", "Sprite"));
				Add(bundle, sprites, null);
			}
			foreach (string bundle in new[] { "bgm", "se", "voice" })
			{
				JsonArray clips = new JsonArray();
				if (names[bundle] is JsonObject o)
				{
					foreach (KeyValuePair<string, JsonNode> clip in o)
					{
						JsonObject entry = Entry("assets/" + bundle + "/" + clip.Key + ".ogg", "AudioClip");
						entry["length"] = clip.Value.GetValue<double>();
						clips.Add(entry);
					}
				}
				Add(bundle, clips, null);
			}

			JsonObject map = new JsonObject();
			foreach (KeyValuePair<string, string> hash in hashes) map[hash.Key] = hash.Value;
			JsonObject manifest = Entry("AssetBundleManifest", "AssetBundleManifest");
			manifest["bundles"] = map;
			Files["Android"] = Bytes(new JsonObject { ["assets"] = new JsonArray(manifest) });
		}

		static JsonObject Entry(string someName, string someType)
		{
			return new JsonObject { ["name"] = someName, ["type"] = someType };
		}

		/// <summary>
		/// With a key: the served bundle holds one TextAsset "assets/NAME.bytes" whose bytes are
		/// IV + AES(inner bundle JSON), as AssetBundleManager.AssetBundleData.Load reads it.
		/// </summary>
		static void Add(string someName, JsonArray someAssets, string someKey)
		{
			byte[] inner = Bytes(new JsonObject { ["assets"] = someAssets });
			byte[] served = inner;
			if (someKey != null)
			{
				JsonObject wrapped = Entry("assets/" + someName + ".bytes", "TextAsset");
				wrapped["bytes"] = Convert.ToBase64String(Crypto.Encrypt(inner, someKey));
				served = Bytes(new JsonObject { ["assets"] = new JsonArray(wrapped) });
			}
			Files[someName] = served;
			// the hash follows the content (and key), not the random IV, so the client's cache holds across restarts
			byte[] hashed = someKey == null ? inner : inner.Concat(Encoding.UTF8.GetBytes(someKey)).ToArray();
			hashes[someName] = Convert.ToHexString(SHA256.HashData(hashed)).Substring(0, 32).ToLowerInvariant();
			Console.WriteLine("[server] bundle " + someName + ": " + someAssets.Count + " assets, " + served.Length + " bytes");
		}

		// for each card row: image, "u" + image (field art) and "card" + id in 5 digits
		static List<string> CardSprites(string somePath)
		{
			List<string> result = new List<string>();
			if (!File.Exists(somePath)) return result;
			JsonNode rows = JsonNode.Parse(File.ReadAllText(somePath))["cardData"];
			foreach (JsonNode row in rows.AsArray())
			{
				string image = (string)row["image"];
				if (!string.IsNullOrEmpty(image))
				{
					result.Add(image);
					result.Add("u" + image);
				}
				result.Add("card" + ((int)row["card_id"]).ToString("D5"));
			}
			return result;
		}

		static IEnumerable<string> Sorted(string someDir, string somePattern)
		{
			return Directory.Exists(someDir) ? Directory.GetFiles(someDir, somePattern).OrderBy(f => f, StringComparer.Ordinal) : new string[0];
		}

		static byte[] Bytes(JsonNode someNode)
		{
			return Encoding.UTF8.GetBytes(someNode.ToJsonString(JsonOptions));
		}
	}
}
