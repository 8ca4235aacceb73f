/*
 * A lone string argument binds to the format overload and so passes through string.Format; any
 * other single value uses ToString, and null shows as empty.
 */
using UnityEngine.UI;

/// <summary>
/// Text の拡張
/// </summary>
public static class TextExtensions
{
	public static void SetText(this Text text, object value)
	{
		text.text = value == null ? string.Empty : value.ToString();
	}

	public static void SetText(this Text text, string format, params object[] args)
	{
		text.text = string.Format(format, args);
	}
}
