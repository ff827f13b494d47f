/*
 * Encrypts a string to Base64 DES text and reverses it, with both directions deriving key and IV
 * from the password through Create. TryDecrypt returns false instead of throwing when the text is
 * not Base64 or fails to decrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// DES for SecurePlayerPrefs' values. Key: bytes 0-7 of MD5(UTF-8 password); IV: bytes 8-15.
/// The cipher text is Base64.
/// </summary>
public class DESEncryption
{
	public string Encrypt(string value, string password)
	{
		using (DES des = Create(password))
		{
			byte[] data = Encoding.UTF8.GetBytes(value);
			return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
		}
	}

	public bool TryDecrypt(string cipher, string password, out string plain)
	{
		// Set first so plain holds an empty string on both false paths.
		plain = string.Empty;
		try
		{
			using (DES des = Create(password))
			{
				byte[] data = Convert.FromBase64String(cipher);
				plain = Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
				return true;
			}
		}
		catch (FormatException) { return false; }
		catch (CryptographicException) { return false; }
	}

	private static DES Create(string password)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(password));
		DES des = DES.Create();
		// MD5 gives 16 bytes, so the key and the IV each get eight.
		des.Key = hash[..8];
		des.IV = hash[8..];
		return des;
	}
}
