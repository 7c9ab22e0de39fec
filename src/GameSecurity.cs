using System;
using System.Text;

/// <summary>
/// The data server's form encoding: each field is XORed with the shared key and sent as Base64.
/// </summary>
public static class GameSecurity
{
	public const string KEY = "td-shooter-form";

	public static string Encrypt (string text)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		for (int i = 0; i < bytes.Length; i++)
			bytes[i] ^= (byte)KEY[i % KEY.Length];
		return Convert.ToBase64String(bytes);
	}
}
