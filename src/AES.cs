using System.Security.Cryptography;
using System.Text;

// 消息体加解密（AES-128 CBC），客户端和服务器用同一组固定的密钥和向量。
static class AES
{
	static readonly byte[] key = Encoding.ASCII.GetBytes("NetClient#AESKey");
	static readonly byte[] iv = Encoding.ASCII.GetBytes("NetClient#AES-IV");

	/// <summary>
	/// A null or empty array comes back as it is, so a message with no body stays without one.
	/// </summary>
	public static byte[] Encrypt(byte[] data)
	{
		if (data == null || data.Length == 0)
		{
			return data;
		}
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return aes.EncryptCbc(data, iv);
		}
	}

	public static byte[] Decrypt(byte[] data)
	{
		if (data == null || data.Length == 0)
		{
			return data;
		}
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return aes.DecryptCbc(data, iv);
		}
	}
}
