/*
 * Encrypts and decrypts byte arrays with AES-128 in CFB mode, using a key taken from a password
 * string. Encrypt generates a fresh IV and puts it in front of the ciphertext. Decrypt reads those
 * first 16 bytes back as the IV, so it can only reverse output made by Encrypt with the same
 * password. CreateAes sets up the key for both and leaves the IV to them.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class AesCrypto
{
	internal static AesCryptoServiceProvider CreateAes(string password)
	{
		AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
		
		aes.BlockSize = 128;
		aes.KeySize = 128;
		aes.Mode = CipherMode.CFB;
		aes.Padding = PaddingMode.PKCS7;

		byte[] bytePass = Encoding.UTF8.GetBytes(password);
		// The key is the first 16 UTF-8 bytes of the password, zero-filled when shorter: a 5-byte
		// password fills bytes 0-4 and leaves 5-15 zero, while a 20-byte one loses its last 4.
		byte[] byteKey = new byte[16];
		// 鍵長が128bits(= 16bytes)になるよう、パスフレーズのバイト配列からコピー
		for(int i = 0; i < 16; i++)
		{
			if(i < bytePass.Length)
			{
				byteKey[i] = bytePass[i];
			}
			else
			{
				byteKey[i] = 0;
			}
		}
		aes.Key = byteKey;
		
		return aes;
	}

	/// <summary>
	/// 暗号化
	/// </summary>
	public static byte[] Encrypt(byte[] byteArray, string password)
	{
		AesCryptoServiceProvider aes = CreateAes(password);
		aes.GenerateIV();
		
		MemoryStream memoryStream = new MemoryStream();
		// The output starts with the 16-byte IV, followed by the ciphertext.
		memoryStream.Write(aes.IV, 0, 16);

		ICryptoTransform cryptoTransform = aes.CreateEncryptor();
		CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write);
		
		cryptoStream.Write(byteArray, 0, byteArray.Length);
		// FlushFinalBlock writes the padded last block, so calling ToArray before it would miss
		// that block.
		cryptoStream.FlushFinalBlock();

		byte[] cipherText = memoryStream.ToArray();
		cryptoStream.Dispose();
		cryptoTransform.Dispose();
		memoryStream.Dispose();

		return cipherText;
	}

	/// <summary>
	/// 復号化
	/// </summary>
	public static byte[] Decrypt(byte[] byteArray, string password)
	{
		AesCryptoServiceProvider aes = CreateAes(password);

		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(byteArray, 0, byteArray.Length);
		
		byte[] iv = new byte[16];
		// Write left the position at the end, so it must be rewound before the IV is read; the
		// next Read then continues from byte 16.
		memoryStream.Seek(0, SeekOrigin.Begin);
		memoryStream.Read(iv, 0, 16);
		aes.IV = iv;

		// Input shorter than 16 bytes gives a negative size here and throws.
		byteArray = new byte[memoryStream.Length - 16];
		memoryStream.Read(byteArray, 0, byteArray.Length);

		ICryptoTransform cryptoTransform = aes.CreateDecryptor();
		MemoryStream memoryStreamByMem = new MemoryStream();
		CryptoStream cryptoStreamByMem = new CryptoStream(memoryStreamByMem, cryptoTransform, CryptoStreamMode.Write);

		cryptoStreamByMem.Write(byteArray, 0, byteArray.Length);
		cryptoStreamByMem.FlushFinalBlock();

		byte[] originalBytes = memoryStreamByMem.ToArray();
		cryptoStreamByMem.Dispose();
		cryptoTransform.Dispose();
		memoryStreamByMem.Dispose();
		memoryStream.Dispose();

		return originalBytes;
	}
}
