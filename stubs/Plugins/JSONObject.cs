// Stand-in for the JSONObject class that comes with the SocketIO plugin: a JSON value (an event's data) that prints as compact JSON text.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
	internal static readonly JsonSerializerOptions Compact = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	/// <summary>The value; null stands for JSON null.</summary>
	internal readonly JsonNode node;

	internal JSONObject(JsonNode node) { this.node = node; }

	/// <summary>An object of string fields, e.g. {"pass":"..."}.</summary>
	public JSONObject(Dictionary<string, string> dic)
	{
		var o = new JsonObject();
		if (dic != null) foreach (var pair in dic) o[pair.Key] = pair.Value;
		node = o;
	}

	public override string ToString() { return node == null ? "null" : node.ToJsonString(Compact); }
}
