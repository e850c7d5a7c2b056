using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES for the web API, the saved session and the downloaded files, on the setup of AesCrypto (the
/// key is the first 16 bytes of the password). Text is sent as Base64; an IV travels as Base64 of
/// its 16 characters.
/// </summary>
public static class Crypto
{
	/// <summary>
	/// リクエストの暗号化キー
	/// </summary>
	public static readonly string key = "YOUR_16_BYTE_KEY";

	/// <summary>
	/// 端末に保存するデータの固定IV
	/// </summary>
	public static readonly string constIV = "d7r0s2v9k4m1x6q3";

	private static readonly string IV_CHARACTERS = "0123456789abcdefghijklmnopqrstuvwxyz";

	/// <summary>
	/// 16文字のランダムなIV
	/// </summary>
	public static string RandomIV()
	{
		var sb = new StringBuilder();
		int limit = 256 - (256 % IV_CHARACTERS.Length);
		byte[] buffer = new byte[1];
		while (sb.Length < 16)
		{
			RandomNumberGenerator.Fill(buffer);
			if (buffer[0] < limit)
			{
				sb.Append(IV_CHARACTERS[buffer[0] % IV_CHARACTERS.Length]);
			}
		}
		return sb.ToString();
	}

	public static string GetBase64(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	/// <summary>
	/// 暗号化：ivはそのままの文字列、結果はBase64
	/// </summary>
	public static string Encryptor(string text, string password, string iv)
	{
		using (var aes = AesCrypto.CreateAes(password))
		{
			aes.IV = Encoding.UTF8.GetBytes(iv);
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				byte[] plain = Encoding.UTF8.GetBytes(text);
				return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}
	}

	/// <summary>
	/// 復号化：暗号文もivもBase64
	/// </summary>
	public static string Decryptor(string base64Text, string password, string base64IV)
	{
		using (var aes = AesCrypto.CreateAes(password))
		{
			aes.IV = Convert.FromBase64String(base64IV);
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				byte[] cipher = Convert.FromBase64String(base64Text);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}
	}

	/// <summary>
	/// ファイルの暗号化：先頭16バイトがIV
	/// </summary>
	public static byte[] Encryptor(byte[] data, string password)
	{
		return AesCrypto.Encrypt(data, password);
	}

	public static byte[] Decryptor(byte[] data, string password)
	{
		return AesCrypto.Decrypt(data, password);
	}

	/// <summary>
	/// 二重送信を見分けるためのトランザクションID
	/// </summary>
	public static string CreateTransactionID()
	{
		return Guid.NewGuid().ToString("N");
	}
}
