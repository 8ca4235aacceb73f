// Game server stand-in: the data files the answers come from (data/csv master data, data/server stand-in rules).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Data
	{
		static readonly Dictionary<string, JsonNode> files = new Dictionary<string, JsonNode>();

		// data/csv/*.json and data/server/*.json, each by its file name
		public static void Load(string someDataDir)
		{
			foreach (string dir in new[] { "csv", "server" }.Select(d => Path.Combine(someDataDir, d)).Where(Directory.Exists)) foreach (string file in Directory.GetFiles(dir, "*.json")) files[Path.GetFileNameWithoutExtension(file)] = JsonNode.Parse(File.ReadAllText(file));
		}

		// a member of a data file, or null
		public static JsonNode Get(string someFile, string someKey) => files.TryGetValue(someFile, out JsonNode node) ? node[someKey] : null;

		// the rows of a master table (the file's one array), or of a list in a data/server file
		public static List<JsonObject> Rows(string someFile, string someKey = null) => Objects(someKey != null ? Get(someFile, someKey) : files.TryGetValue(someFile, out JsonNode n) ? n.AsObject().FirstOrDefault().Value : null).ToList();

		public static IEnumerable<JsonObject> Objects(JsonNode someArray) => someArray is JsonArray a ? a.OfType<JsonObject>() : Enumerable.Empty<JsonObject>();

		public static IEnumerable<int> Ints(JsonNode someArray) => someArray is JsonArray a ? a.Select(n => Int(n)) : Enumerable.Empty<int>();

		public static JsonObject Card(int someCardId) => Rows("cardstatus").FirstOrDefault(r => Int(r, "card_id") == someCardId);

		public static JsonObject Quest(int someQuestId, int someDifficulty) => Rows("quest_difficulty").FirstOrDefault(r => Int(r, "QUEST_ID") == someQuestId && Int(r, "DIFFICULITY_ID") == someDifficulty);

		public static JsonObject ChallengeQuest(int someChallengeId, int someQuestId) => Rows("challenge_quest").FirstOrDefault(r => Int(r, "CHALLENGE_ID") == someChallengeId && Int(r, "QUEST_ID") == someQuestId);

		// card_rules[someKey][i][j] of shop.json: the client's own level-up and craft tables
		public static int Rule(string someKey, params int[] someIndex) => Int(someIndex.Aggregate(Get("shop", "card_rules")?[someKey], (n, i) => n is JsonArray a && i >= 0 && i < a.Count ? a[i] : null));

		// a number member (or the node itself when no name is given) as an int, else the default
		public static int Int(JsonNode someNode, string someName = null, int someDefault = 0)
		{
			JsonNode node = someName == null ? someNode : (someNode as JsonObject)?[someName];
			return node is JsonValue v && v.TryGetValue(out int i) ? i : node is JsonValue d && d.TryGetValue(out double x) ? (int)x : someDefault;
		}

		public static string Text(JsonNode someNode, string someName) => (someNode as JsonObject)?[someName] is JsonValue v && v.TryGetValue(out string s) ? s : string.Empty;

		public static JsonNode Copy(JsonNode someNode) => someNode?.DeepClone();

		// a request member as a JsonNode (null when absent)
		public static JsonNode Node(JsonElement someObject, string someName) => someObject.ValueKind == JsonValueKind.Object && someObject.TryGetProperty(someName, out JsonElement e) ? JsonNode.Parse(e.GetRawText()) : null;

		public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}
