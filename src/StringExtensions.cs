/*
 * Rich-text string helpers: Coloring wraps a string in a color tag, and the five color methods
 * call it with fixed names.
 */
using System.Text;

/// <summary>
/// 文字列の拡張 (リッチテキストの色付けなど)
/// </summary>
public static class StringExtensions
{
	public static string Coloring(this string str, string colorCode)
	{
		// For example, "10".Red() gives "<color=red>10</color>".
		return string.Format("<color={0}>{1}</color>", colorCode, str);
	}

	public static string Red(this string str) { return str.Coloring("red"); }

	public static string Green(this string str) { return str.Coloring("green"); }

	public static string Blue(this string str) { return str.Coloring("blue"); }

	public static string Yellow(this string str) { return str.Coloring("yellow"); }

	public static string White(this string str) { return str.Coloring("white"); }

	/// <summary>
	/// 末尾が tail なら取り除く
	/// </summary>
	public static string RemoveAtLast(this string str, string tail)
	{
		// Only one occurrence is removed: "abab".RemoveAtLast("ab") gives "ab".
		return str.EndsWith(tail) ? str.Substring(0, str.Length - tail.Length) : str;
	}

	/// <summary>
	/// サロゲートペア (絵文字など) を取り除く
	/// </summary>
	public static string StripSurrogate(this string str)
	{
		var sb = new StringBuilder(str.Length);
		foreach (char c in str) {
			// Both halves of a surrogate pair are surrogate chars, so both are skipped, and a lone
			// surrogate is dropped too.
			if (!char.IsSurrogate(c)) {
				sb.Append(c);
			}
		}
		return sb.ToString();
	}
}
