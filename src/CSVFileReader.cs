/*
 * Splits CSV text into fields, either one field at a time or a whole line at once. The first
 * CSVDataSpriter overload moves the leading field into its ref argument and returns the rest. A
 * caller can loop on the returned string and pass the last piece to CSVDataSpriterFinally, which
 * only strips the surrounding quotes. The other overload walks a whole line character by
 * character, tracking whether it is inside quotes, and returns all fields as an array, optionally
 * turning each "#n" into a newline. None of the methods keep state between calls.
 */
using UnityEngine;

/// <summary>
/// CSVデータをカラム単位で取得するクラス
/// </summary>
public class CSVFileReader
{
	#region // --| パブリック変数 |-------------------------------------------

	#endregion // ---------------------------------------------------------

	#region // --| パブリック関数 |-------------------------------------------
	public CSVFileReader()
	{
		
	}

	/// <summary>
	/// 1行の文字列を分解して指定のカラムを返す
	/// </summary>
	/// <param name="原文">1行の読み込んだ文字列</param>
	/// <returns>切り出した文字列</returns>
	public string CSVDataSpriter(string originalString, ref string spritString)
	{
		// Position of the first comma; -1 means the whole string is a single field.
		var indexString = originalString.IndexOf(",");
		string CSVString = string.Empty;
		
		if (indexString == -1)
		{
			
			CSVString = originalString;
		}
		else
		{
			CSVString = originalString.Substring(0, indexString);
		}
		
		// A quote before the first comma marks a quoted field. The field is then taken to start
		// after a quote at index 0 and to end at the first quote that is followed by a comma, so
		// commas inside the quotes are kept.
		var vv = CSVString.IndexOf("\"");

		if (vv >= 0)
		{
			indexString = originalString.IndexOf("\",");
			// Example: for "\"a,b\",c" the quote-comma pair is at 4, so the field is a,b and the
			// returned remainder, after skipping both characters, is c.
			CSVString = originalString.Substring(1, indexString-1);
			spritString = CSVString;
			return originalString.Substring(indexString + 2);
		}

		spritString = CSVString;
		// With no comma, indexString is -1, so Substring(0) returns the whole string again as the
		// remainder; the returned string never becomes empty on its own.
		return originalString.Substring(indexString + 1);
	}

	/// <summary>
	/// 文字列を分解して文字列のみ返す
	/// </summary>
	/// <param name="原文">切り出した文字列</param>
	/// <param name="切り出した文字列">切り出した文字列</param>
	public void CSVDataSpriterFinally(string originalString, ref string spritString)
	{
		var s = originalString;
		var idx = s.IndexOf("\"");
		if (idx >= 0)
		{
			// Takes the text between the opening quote and the next quote and drops anything after
			// that closing quote; for example, "\"x\"" gives x.
			var idxt = originalString.IndexOf("\"", 1);
			spritString = originalString.Substring(1, idxt-1);
			return;
		}
		spritString = s;
	}

	/// <summary>
	/// CSスクリプトから借りてきました。
	/// Split関数だと、"が入っている時にそのまま分割してしまうので自力で引くように作りました(</summary>
	public string[] CSVDataSpriter(string lnString, bool lineConvert = true)
	{
		//▼▼以下CSスクリプト▼▼
		System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
		// start: 分割する文字列の開始位置
		int start = 0;
		// count: 分割する文字列の長さ
		int count = 0;

		// isInQuotationMarks: 囲み記号内かどうか
		bool isInQuotationMarks = false;

		// isContainQuotationMarks: 囲み記号が含まれているか
		bool isContainQuotationMarks = false;

		// 行の長さが0以上なら
		if (lnString.Length > 0)
		{
			// 行の長さ分ループ
			int strLength = lnString.Length;
			// A lone quote toggles the in-quotes state, and when it opens quotes it moves the
			// field start past itself. A doubled quote is kept as an escaped quote and skipped. A
			// triple quote outside quotes opens a field that begins with a literal quote. Only
			// commas outside quotes end a field. After the loop, the remaining text is added, or
			// an empty field if the line ends with a comma. Example: a,"b,c",d gives a, b,c and d.
			for (int i = 0; i < strLength; i++)
			{
				// 一文字取得
				char chr = lnString[i];

				// 一文字の種類によって分岐
				// 囲み記号だったら
				if (chr == '"')
				{
					// 次の文字があるなら(囲み記号が含まれている場合)
					if (i + 1 < strLength && lnString[i + 1] == '"')
					{
						// 囲み記号が含まれている
						isContainQuotationMarks = true;

						// 囲み記号内でなく、囲み記号が3つ続いているなら
						if (!isInQuotationMarks && i + 2 < strLength && lnString[i + 2] == '"')
						{
							// 囲み記号内にする
							isInQuotationMarks = true;

							// 分割する文字列の開始位置を設定
							start = i + 1;

							// 次の文字へ進める
							i++;
						}

						// 次の文字へ進める
						i++;
					}
					// 囲み記号内かどうか
					else
					{
						// 囲み記号内だったら
						if (isInQuotationMarks)
						{
							// 囲み記号内でないようにする
							isInQuotationMarks = false;
						}
						// 囲み記号内でないなら
						else
						{
							// 囲み記号内にする
							isInQuotationMarks = true;

							// 分割する文字列の開始位置を設定
							start = i + 1;
						}
					}
				}
				// 区切り記号だったら
				else if (chr == ',' && !isInQuotationMarks)
				{
					// 囲み記号が含まれていたら
					if (i > 0 && lnString[i - 1] == '"')
					{
						// 文字列の長さを最後に囲み記号が出た位置+1から現在の文字列までの長さに設定
						count = i - start - 1;
					}
					else
					{
						// 文字列の長さを区切り文字までの長さに設定
						count = i - start;
					}

					// 囲み記号が含まれていたら
					if (isContainQuotationMarks)
					{
						// 取得した文字列に含まれる囲み記号を一つに減らして追加
						values.Add(lnString.Substring(start, count).Replace("\"\"", "\""));
					}
					else
					{
						// 取得した文字列を追加
						values.Add(lnString.Substring(start, count));
					}

					// 分割する文字列の開始位置を区切り文字の次の文字に設定
					start = i + 1;

					count = start;

					// 囲み記号と囲み記号が含まれているかを初期化
					isInQuotationMarks = false;
					// The flags are reset for each field, so quotes in one field do not change how
					// the next one is cut.
					isContainQuotationMarks = false;
				}
			}

			// 残った文字列を追加
			if (start < strLength || lnString[strLength - 1] == ',')
			{
				// 囲み記号が含まれていたら
				if (strLength > 0 && lnString[strLength - 1] == '"')
				{
					// 文字列の長さを最後に囲み記号が出た位置+1から現在の文字列までの長さに設定
					count = strLength - start - 1;
				}
				else
				{
					// 文字列の長さを区切り文字までの長さに設定
					count = strLength - start;
				}

				// 囲み記号が含まれていたら
				if (isContainQuotationMarks)
				{
					// 取得した文字列に含まれる囲み記号を一つに減らして追加
					values.Add(lnString.Substring(start, count).Replace("\"\"", "\""));
				}
				else
				{
					// 取得した文字列を追加
					values.Add(lnString.Substring(start, count));
				}
			}
		}
		//▲▲以上CSスクリプト▲▲
		//▼▼独自コード▼▼
		if (lineConvert)
		{
			// Each "#n" marker in a field becomes a newline; an empty input line gives an empty
			// array on either path.
			string[] convlist = new string[values.Count];
			for (int i = 0; i < values.Count; i++)
			{
				//#n処理
				convlist[i] = values[i].Replace("#n", "\n");

			}
			return convlist;
		}

		// With lineConvert false the fields come back as parsed, so "#n" stays literal.
		return values.ToArray();
		//▲▲独自コード▲▲
	}
	#endregion // ------------------------------------------------------

	#region // --| プライベート定数定義 |-------------------------------------

	#endregion // -------------------------------------------------------

	#region // --| プライベート変数 |-----------------------------------------

	#endregion // -------------------------------------------------------

	#region // --| プライベート関数 |-----------------------------------------
	
	#endregion // -------------------------------------------------------
}
