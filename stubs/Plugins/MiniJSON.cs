// Stand-in for the MiniJSON parser: JSON text to Dictionary<string,object>/List<object>/long/double/string/bool/null, and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Parses JSON; whole numbers become long, others double. Null for null or malformed text.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
					return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					string raw = e.GetRawText();
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out long l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		/// <summary>Writes dictionaries, lists, strings, numbers, bools and null as compact JSON; other objects as their ToString text.</summary>
		public static string Serialize(object obj)
		{
			var sb = new StringBuilder();
			Write(obj, sb);
			return sb.ToString();
		}

		static void Write(object value, StringBuilder sb)
		{
			switch (value)
			{
				case null: sb.Append("null"); break;
				case string s: WriteString(s, sb); break;
				case bool b: sb.Append(b ? "true" : "false"); break;
				case char c: WriteString(c.ToString(), sb); break;
				case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
				case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); break;
				case decimal m: sb.Append(m.ToString(CultureInfo.InvariantCulture)); break;
				case Enum en: sb.Append(System.Convert.ToInt64(en, CultureInfo.InvariantCulture)); break;
				case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.UInt64:
					sb.Append(n.ToString(CultureInfo.InvariantCulture)); break;
				case IDictionary dict:
					sb.Append('{');
					bool first = true;
					foreach (DictionaryEntry entry in dict)
					{
						if (!first) sb.Append(',');
						first = false;
						WriteString(entry.Key.ToString(), sb);
						sb.Append(':');
						Write(entry.Value, sb);
					}
					sb.Append('}');
					break;
				case IEnumerable items:
					sb.Append('[');
					bool firstItem = true;
					foreach (var item in items)
					{
						if (!firstItem) sb.Append(',');
						firstItem = false;
						Write(item, sb);
					}
					sb.Append(']');
					break;
				default: WriteString(value.ToString(), sb); break;
			}
		}

		static void WriteString(string s, StringBuilder sb)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
