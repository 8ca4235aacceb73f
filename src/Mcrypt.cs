/*
 * Encrypts and decrypts byte arrays with AES in CBC mode with PKCS7 padding, using the UTF-8 bytes
 * of a string as the key. encode returns the 16-byte IV followed by the ciphertext, and decode
 * reads that prefix back as its IV. Input to decode must therefore come from encode with the same
 * key string. decode then trims trailing zero bytes through RemovePadding.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;

using UnityEngine;


/// <summary>
/// アルゴリズムはAES128。暗号初期化ベクトルはそれぞれランダム。暗号モードはCBC,
/// </summary>
public class Mcrypt
{
    private CipherMode _mode = CipherMode.CBC;
    private int _keySize = 128;
    private int _blockSize = 128;
    /// <summary>
    /// Matches the 128-bit block size, which the CBC IV length must equal.
    /// </summary>
    private int _ivSize = 16;
    public Mcrypt()
    {
    }
    /// <summary>
    /// クライアントリクエスト暗号化用の鍵。
    /// </summary>
    public static string ReqestCryptKey = Environment.GetEnvironmentVariable("GAME_REQUEST_KEY") ?? "<REQUEST_CRYPT_KEY>";
    /// <summary>
    /// サーバレスポンス暗号化用の鍵。
    /// </summary>
    public static string ResponseCryptKey = Environment.GetEnvironmentVariable("GAME_RESPONSE_KEY") ?? "<RESPONSE_CRYPT_KEY>";
    /// <summary>
    /// マスターデータ暗号化用の鍵。
    /// </summary>
    public static string MasterDataCryptKey = Environment.GetEnvironmentVariable("GAME_MASTERDATA_KEY") ?? "<MASTER_DATA_CRYPT_KEY>";
    public byte[] encode(byte[] input, string _key)
    {
        byte[] key = Encoding.UTF8.GetBytes(_key);

        RijndaelManaged rijndaelManaged = new RijndaelManaged();
        rijndaelManaged.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        rijndaelManaged.Mode = _mode;
        rijndaelManaged.KeySize = _keySize;
        rijndaelManaged.BlockSize = _blockSize;
        // The key string must encode to a length AES accepts, such as 16 UTF-8 bytes, because
        // assigning Key rejects other lengths.
        rijndaelManaged.Key = key;

        // No IV is assigned, so reading IV returns one the algorithm generated; that same value is
        // copied in front of the output below so decode can recover it.
        ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(key, rijndaelManaged.IV);

        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
        cryptoStream.Write(input, 0, input.Length);

        // Writes the padded last block; for example, 20 input bytes give 32 ciphertext bytes, and
        // 48 bytes are returned once the IV is added.
        cryptoStream.FlushFinalBlock();

        byte[] branchData = memoryStream.ToArray();
        byte[] branch = new byte[_ivSize + branchData.Length];
        rijndaelManaged.IV.CopyTo(branch, 0);
        branchData.CopyTo(branch, _ivSize);

        return branch;
    }
    public byte[] decode(byte[] input, string _key)
    {
        byte[] key = Encoding.UTF8.GetBytes(_key);

        RijndaelManaged rijndaelManaged = new RijndaelManaged();
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        rijndaelManaged.Mode = _mode;
        rijndaelManaged.KeySize = _keySize;
        rijndaelManaged.BlockSize = _blockSize;
        rijndaelManaged.Key = key;

        // With 16 bytes or fewer there is no ciphertext after the IV, so an empty array is
        // returned.
        if (input.Length <= _ivSize)
        {
            return new byte[] {};
        }

        byte[] iv = new byte[_ivSize];
        byte[] data = new byte[input.Length - iv.Length];
        // Sized to the ciphertext length, which is longer than the plaintext once padding is
        // removed, so the unused tail stays zero.
        byte[] restoreBinary = new byte[data.Length];

        Array.Copy(input, iv, iv.Length);
        System.Buffer.BlockCopy(input, _ivSize, data, 0, input.Length - iv.Length);

        ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(key, iv);

        MemoryStream memoryStream = new MemoryStream(data);
        CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

        // Read may fill only part of the buffer, so it is called until the stream ends.
        for (int read = 0, total = 0; (read = cryptoStream.Read(restoreBinary, total, restoreBinary.Length - total)) > 0; total += read) { }

        return RemovePadding(restoreBinary);
    }

    /// <summary>
    /// 復号化対象バイト配列から、余りを削除する
    /// </summary>
    /// <param name="_decodeBytes">復号化されたバイト配列</param>
    /// <returns>余りを削除したバイト配列</returns>
    public static byte[] RemovePadding(byte[] _decodeBytes)
    {
        // 復号化の対象バイト配列から、余りデータ部分をここで取り除く
        int paddingCount = 0;
        // Scans from the end for the last non-zero byte. For example, a 32-byte buffer holding 20
        // bytes whose last byte is non-zero gives paddingCount = 32 - 1 - 19 = 12, so 20 bytes are
        // kept. If every byte is zero, paddingCount stays 0 and all bytes are kept.
        for (int i = _decodeBytes.Length - 1; 0 <= i; i--)
        {
            if (_decodeBytes[i] != 0)
            {
                paddingCount = _decodeBytes.Length - 1 - i;
                break;
            }
        }

        // 余り記号を削除
        int resultByteLength = _decodeBytes.Length - paddingCount;
        byte[] result = new byte[resultByteLength];
        System.Buffer.BlockCopy(_decodeBytes, 0, result, 0, resultByteLength);
        return result;
    }

}
