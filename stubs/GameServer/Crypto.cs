// Game server stand-in: the wire format (AES-128-CBC with the IV in front, and the 11-byte data header).
using System;
using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public static class Crypto
	{
		// size of the data header the client writes and reads: type, compress, start (BE4), length (BE4), then a 0
		public const int HeaderSize = 11;

		// the key is the key string's UTF-8 bytes; it must be 16 of them (AES-128)
		public static byte[] Key(string someKey)
		{
			byte[] key = Encoding.UTF8.GetBytes(someKey ?? string.Empty);
			if (key.Length != 16) throw new ArgumentException("a key must be 16 UTF-8 bytes, got " + key.Length);
			return key;
		}

		// IV[16] + AES-128-CBC-PKCS7(data), with a fresh random IV, as the client's Mcrypt.encode
		public static byte[] Encrypt(byte[] someData, string someKey)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key(someKey);
				aes.GenerateIV();
				byte[] iv = aes.IV;
				byte[] cipher = aes.EncryptCbc(someData, iv, PaddingMode.PKCS7);
				byte[] result = new byte[iv.Length + cipher.Length];
				iv.CopyTo(result, 0);
				cipher.CopyTo(result, iv.Length);
				return result;
			}
		}

		// the reverse of Encrypt; throws on a wrong length, key or padding
		public static byte[] Decrypt(byte[] someData, string someKey)
		{
			if (someData == null || someData.Length < 32 || someData.Length % 16 != 0) throw new CryptographicException("not IV + whole AES blocks");
			using (Aes aes = Aes.Create())
			{
				aes.Key = Key(someKey);
				return aes.DecryptCbc(new ReadOnlySpan<byte>(someData, 16, someData.Length - 16), new ReadOnlySpan<byte>(someData, 0, 16), PaddingMode.PKCS7);
			}
		}

		// 01 00 [start BE4 = 11] [length BE4] 00 + UTF-8 JSON: one header, then the 0 that ends the chain
		public static byte[] Frame(string someJson)
		{
			byte[] body = Encoding.UTF8.GetBytes(someJson);
			byte[] result = new byte[HeaderSize + body.Length];
			result[0] = 1;
			BinaryPrimitives.WriteInt32BigEndian(result.AsSpan(2), HeaderSize);
			BinaryPrimitives.WriteInt32BigEndian(result.AsSpan(6), body.Length);
			body.CopyTo(result, HeaderSize);
			return result;
		}

		// reads the client's request header and returns the JSON after it (from the header's start offset)
		public static string Unframe(byte[] somePlain)
		{
			if (somePlain.Length < HeaderSize || somePlain[0] == 0) throw new FormatException("no data header");
			int start = BinaryPrimitives.ReadInt32BigEndian(somePlain.AsSpan(2));
			if (start < HeaderSize || start > somePlain.Length) throw new FormatException("bad start offset " + start);
			return Encoding.UTF8.GetString(somePlain, start, somePlain.Length - start).TrimEnd('\0');
		}
	}
}
