/*
 * Encrypts and decrypts with AES in ECB mode and no padding, so no IV is used and each input must
 * be a whole number of 16-byte blocks. Encrypt writes the data through a write-mode CryptoStream
 * into memory, and Decrypt reads a slice of an array back through a read-mode one.
 */
using System.IO;
using System.Security.Cryptography;

internal sealed class AesCipher
{
	private int keySize = 128;

	internal byte[] Decrypt(byte[] data, int offset, int count, byte[] key)
	{
		byte[] result = null;
		using Aes aes = Aes.Create();
		aes.Mode = CipherMode.ECB;
		aes.Padding = PaddingMode.None;
		aes.KeySize = keySize;
		ICryptoTransform transform = aes.CreateDecryptor(key, null);
		using MemoryStream memoryStream = new MemoryStream(data, offset, count);
		using CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read);
		// The result is sized from count, and reading repeats because one Read may return less.
		result = new byte[count];
		int read = 0, n;
		while (read < result.Length && (n = cryptoStream.Read(result, read, result.Length - read)) > 0)
			read += n;
		return result;
	}

	internal byte[] Encrypt(byte[] data, byte[] key)
	{
		ICryptoTransform transform;
		using (Aes aes = Aes.Create())
		{
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.None;
			aes.KeySize = keySize;
			transform = aes.CreateEncryptor(key, null);
		}

		using (MemoryStream memoryStream = new MemoryStream())
		{
			using CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
			cryptoStream.Write(data, 0, data.Length);
			// FlushFinalBlock must run before ToArray, or the last block would still be held
			// inside the transform.
			cryptoStream.FlushFinalBlock();
			return memoryStream.ToArray();
		}
	}
}
