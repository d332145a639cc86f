/*
 * Keeps remembered credentials out of plain sight in PlayerPrefs: Encrypt XORs the text's UTF-8
 * bytes with a fixed key and writes them as Base64; Decrypt undoes it (an empty text stays empty).
 */
using System;
using System.Text;

internal static class StringUtil
{
    private static readonly byte[] key = Encoding.UTF8.GetBytes("robot-garage");

    public static string Encrypt(string text)
    {
        return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text)));
    }

    public static string Decrypt(string text)
    {
        return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text)));
    }

    private static byte[] Xor(byte[] bytes)
    {
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] ^= key[i % key.Length];
        return bytes;
    }
}
