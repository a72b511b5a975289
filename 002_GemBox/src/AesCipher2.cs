/*
 * Runs AES in ECB mode with no padding, decrypting a slice of a byte array or encrypting a whole
 * array, using the given key and no IV.
 */
using System.IO;
using System.Security.Cryptography;

internal sealed class AesCipher2
{
	private int keySize = 128;

	internal byte[] DecryptEcb(byte[] data, int offset, int count, byte[] key)
	{
		ICryptoTransform decryptor;
		using (Aes aes = Aes.Create())
		{
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.None;
			aes.KeySize = keySize;
			// ECB uses no IV, so null is passed in place of one.
			decryptor = aes.CreateDecryptor(key, null);
		}

		byte[] result;
		using (var input = new MemoryStream(data, offset, count))
		using (var cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
		{
			result = new byte[data.Length];
			int total = 0, read;
			// CryptoStream.Read may return fewer bytes than asked, so the loop repeats until the
			// buffer is full or the stream ends.
			while (total < result.Length && (read = cryptoStream.Read(result, total, result.Length - total)) > 0)
				total += read;
		}
		return result;
	}

	internal byte[] EncryptEcb(byte[] data, byte[] key)
	{
		ICryptoTransform encryptor;
		using (Aes aes = Aes.Create())
		{
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.None;
			aes.KeySize = keySize;
			encryptor = aes.CreateEncryptor(key, null);
		}

		using (var output = new MemoryStream())
		{
			using (var cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
			{
				cryptoStream.Write(data, 0, data.Length);
				// With PaddingMode.None the final block adds nothing, so data.Length must be a
				// multiple of the 16-byte AES block size.
				cryptoStream.FlushFinalBlock();
			}
			return output.ToArray();
		}
	}
}
