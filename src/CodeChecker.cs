/*
 * Guesses the text encoding of a byte array by running checks in a fixed order and returning as
 * soon as one decides. The bytes 0x00–0x06, 0x7F and 0xFF mark the data as binary and give null,
 * but a 0x00 followed by a byte at or below 0x7F returns Encoding.Unicode at once. Data with no
 * 0x1B and nothing at or above 0x80 is ASCII. Next, several escape sequences starting with 0x1B
 * return code page 50220. Otherwise three separate passes score the bytes as sjis, euc and utf8
 * sequences, and the one strictly highest score picks the result.
 */
using UnityEngine;
using System.Text;

public class CodeChecker{
	
	//大まかに分けて7種類
	//20180814 ASCII部分は問題なし
	public Encoding GetCode(byte[] bytes)
	{
		const byte bEscape = 0x1B;
		const byte bAt = 0x40;//JISコードの判定に呼び出されいてる
		const byte bDollar = 0x24;
		const byte bAnd = 0x26;
		const byte bOpen = 0x28;    //(
		const byte bB = 0x42;
		const byte bD = 0x44;
		const byte bJ = 0x4A;
		const byte bI = 0x49;

		//バイトコード群可変
		int len = bytes.Length;

		//最後に見たもの
		byte b;
		byte b1;
		byte b2;
		byte b3;

		bool isBinary = false;
		for (int i = 0; i < len; i++)
		{
			//一文字?読み込み
			b = bytes[i];
			//00 01 02 03 04 05 06 7F FF Hexのコード
			//全部if文これはつまりi(1バイト)の分だけ判定を行う
			if (b <= 0x06 || b == 0x7F || b == 0xFF)
			{
				//ASCII=0x00～0x7F
				//00:NUL,01:SOH,02:STX,03:ETX,04:EOT,05:ENQ,06:ACK,7F:DEL,FF:irregular
				isBinary = true;
				// This returns even if another binary byte came earlier; a 0x00 in the last
				// position only counts as binary.
				if (b == 0x00 && i < len - 1 && bytes[i + 1] <= 0x7F)
				{
					return Encoding.Unicode;
				}
			}
		}

		if (isBinary)
		{
			return null;
		}

		bool isAscii = true;
		for (int i = 0; i < len; i++)
		{
			b = bytes[i];
			//0x1B、 もしくは0x80以上
			if (b == bEscape || 0x80 <= b)
			{
				isAscii = false;
				break;
			}
		}
		if (isAscii)
		{
			return Encoding.ASCII;
		}

		// The loop stops two bytes before the end so that bytes[i + 2] stays in range; the longer
		// patterns check len again before reading further.
		for (int i = 0; i < len - 2; i++)
		{
			b = bytes[i];
			b1 = bytes[i + 1];
			b2 = bytes[i + 2];

			if (b == bEscape)
			{
				//(0x1B,0x24,0x40)
				if (b1 == bDollar && b2 == bAt)
				{
					return Encoding.GetEncoding(50220);
				}
				//(0x1B,0x24,0x42)
				if (b1 == bDollar && b2 == bB)
				{
					return Encoding.GetEncoding(50220);
				}
				//(0x1B,0x28,0x42/0x4A)
				if (b1 == bOpen)
				{
					if (b2 == bB || b2 == bJ)
					{
						return Encoding.GetEncoding(50220);
					}
				}
				//(0x1B,0x28,0x49)
				if (b1 == bOpen && b2 == bI)
				{
					return Encoding.GetEncoding(50220);
				}

				if (i < len - 3)
				{
					b3 = bytes[i + 3];

					if (b1 == bDollar && b2 == bOpen && b3 == bD)
					{
						return Encoding.GetEncoding(50220);
					}

					// Six-byte form: 0x1B 0x26 0x40 followed by 0x1B 0x24 0x42.
					if (i < len - 5 && b1 == bAnd && b2 == bAt && b3 == bEscape && bytes[i + 4] == bDollar && bytes[i + 5] == bB)
					{
						return Encoding.GetEncoding(50220);
					}
				}

			}
		}
		int sjis = 0;
		int euc = 0;
		int utf8 = 0;

		//一文字読み込み(２バイト)
		for (int i = 0; i < len - 1; i++)
		{
			b = bytes[i];
			b1 = bytes[i + 1];

			// Each matching lead/trail pair scores 2 and skips its trail byte, so within a pass a
			// byte counts in at most one pair; for example, 0x82 0xA0 adds 2 to sjis.
			if (((0x81 <= b && b <= 0x9F) || (0xE0 <= b && b <= 0xFC)) &&
				((0x40 <= b1 && b1 <= 0x7E) || (0x80 <= b1 && b1 <= 0xFC)))
			{
				sjis += 2;
				i++;
			}
		}
		for (int i = 0; i < len - 1; i++)
		{
			b = bytes[i];
			b1 = bytes[i + 1];

			// Two bytes in 0xA1–0xFE, or 0x8E followed by 0xA1–0xDF, score 2; 0x8F followed by two
			// bytes in 0xA1–0xFE scores 3.
			if (((0xA1 <= b && b <= 0xFE) && (0xA1 <= b1 && b1 <= 0xFE)) ||
				(b == 0x8E && (0xA1 <= b1 && b1 <= 0xDF)))
			{
				euc += 2;
				i++;
			}
			else if (i < len - 2)
			{
				b2 = bytes[i + 2];
				//多バイト文字になっているのかの判定
				if (b == 0x8F && (0xA1 <= b1 && b1 <= 0xFE) &&
					(0xA1 <= b2 && b2 <= 0xFE))
				{
					euc += 3;
					i += 2;
				}
			}
		}

		for (int i = 0; i < len - 1; i++)
		{
			b = bytes[i];
			b1 = bytes[i + 1];

			// Only two- and three-byte lead forms are counted; a lead byte of 0xF0 or above never
			// scores.
			if ((0xC0 <= b && b <= 0xDF) && (0x80 <= b1 && b1 <= 0xBF))
			{
				utf8 += 2;
				i++;
			}
			else if (i < len - 2)
			{
				b2 = bytes[i + 2];
				if (((0xE0 <= b && b <= 0xEF) && (0x80 <= b1 && b1 <= 0xBF) &&
					(0x80 <= b2 && b2 <= 0xBF)))
				{
					utf8 += 3;
					i += 2;
				}
			}
		}

		//大きな数字をつかむのが一番らくかも
		if (euc > sjis && euc > utf8)
		{
			return Encoding.GetEncoding(51932);
		}
		else if (sjis > euc && sjis > utf8)
		{
			return Encoding.GetEncoding(932);
		}
		else if (utf8 > sjis && utf8 > euc)
		{
			// Example: E3 81 82 scores sjis 2 (E3 81), euc 0 and utf8 3, so this branch returns
			// UTF8.
			return Encoding.UTF8;
		}

		// Reached on any tie for the top score, including all three scores being 0.
		return null;
	}
}
