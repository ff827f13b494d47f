/*
 * Keeps strings and ints in PlayerPrefs under the hex MD5 of the caller's key, with each value
 * passed through DESEncryption using a caller-supplied password. Ints are written as decimal text
 * and parsed back. Reads hash the key the same way, so the key and password used to read must
 * match those used to write.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class SecurePlayerPrefs
{
    // Add md5 encrypted key and DES encrypted value to PlayerPrefs
    public static void SetString(string key, string value, string password)
    {
        DESEncryption des = new DESEncryption();
        string encKey = GenerateMD5(key);
        string encValue = des.Encrypt(value, password);
        PlayerPrefs.SetString(encKey, encValue);
    }

    // Get md5 encrypted key from PlayerPrefs and get decrypted value
    public static string GetString(string key, string password)
    {
        string encKey = GenerateMD5(key);

        // A missing hashed key gives an empty string.
        string decValue = string.Empty;

        if (PlayerPrefs.HasKey(encKey))
        {
            DESEncryption des = new DESEncryption();
            string encValue = PlayerPrefs.GetString(encKey);
            des.TryDecrypt(encValue, password, out decValue);
        }
        return decValue;
    }

    public static string GetString(string key, string defaultValue, string password)
    {
        // A call with two strings binds to the overload above, so a default value needs all three
        // arguments.
        if (SecurePlayerPrefs.HasKey(key))
            return SecurePlayerPrefs.GetString(key, password);
        else
            return defaultValue;
    }

    public static void SetInt(string key, int value, string password)
    {
        SecurePlayerPrefs.SetString(key, value.ToString(), password);
    }

    public static int GetInt(string key, string password)
    {
        if (SecurePlayerPrefs.HasKey(key))
        {
            string value = GetString(key, password);
            return int.Parse(value);
        }
        // A missing key reads as 0.
        return 0;
    }

    public static bool HasKey(string key)
    {
        string encKey = GenerateMD5(key);
        bool hasKey = PlayerPrefs.HasKey(encKey);
        return hasKey;
    }

    private static string GenerateMD5(string text)
    {
        MD5 md5 = MD5.Create();

        byte[] data = Encoding.UTF8.GetBytes(text);
        byte[] hash = md5.ComputeHash(data);

        StringBuilder sb = new StringBuilder();

        // X2 writes two uppercase hex digits per byte, so the 16-byte hash becomes 32 characters.
        for (int i = 0; i < hash.Length; i++)
            sb.Append(hash[i].ToString("X2"));

        return sb.ToString();
    }
}
