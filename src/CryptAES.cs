using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES (CBC, PKCS7) over request and reply bodies. Key and IV are public so that the server side
/// can undo it.
/// </summary>
public static class CryptAES
{
	public static readonly byte[] Key = Encoding.UTF8.GetBytes("AES_KEY_PLACEHLD");

	public static readonly byte[] IV = Encoding.UTF8.GetBytes("AES_IV_PLACEHOLD");

	public static byte[] AESEncrypt(byte[] data)
	{
		return AESEncrypt(data, Key, IV);
	}

	public static byte[] AESEncrypt(byte[] data, byte[] key, byte[] iv)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			aes.IV = iv;
			return aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
		}
	}

	public static byte[] AESDecrypt(byte[] data, byte[] key, byte[] iv)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			aes.IV = iv;
			return aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
		}
	}
}
