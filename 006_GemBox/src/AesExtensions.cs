using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

internal static class AesExtensions
{
	/// <summary>
	/// Mode and padding are set before the key and IV. Assigning a key or IV whose length the
	/// algorithm rejects throws.
	/// </summary>
	public static void Configure(this SymmetricAlgorithm algorithm, CipherMode mode, PaddingMode padding, byte[] key, byte[] iv)
	{
		algorithm.Mode = mode;
		algorithm.Padding = padding;
		algorithm.Key = key;
		algorithm.IV = iv;
	}

	public static byte[] DecryptBlocks(this Aes aes, byte[] input, int inputOffset, int inputCount, byte[] output, out int outputOffset, out int outputCount)
	{
		outputOffset = 0;
		outputCount = aes.DecryptBlocks(input, inputOffset, inputCount, output);

		return output;
	}

	/// <summary>
	/// Decrypts into output starting at index 0 and returns the number of plaintext bytes written.
	/// The output buffer must be large enough for the whole result.
	/// </summary>
	public static int DecryptBlocks(this Aes aes, byte[] input, int inputOffset, int inputCount, byte[] output)
	{
		using (ICryptoTransform decryptor = aes.CreateDecryptor())
		{
			int written = 0;

			// When the transform accepts multiple blocks, the whole input goes to TransformBlock
			// at once and only an empty final block follows. Otherwise the loop steps 16 bytes at
			// a time, so inputCount must then be a multiple of 16.
			if (decryptor.CanTransformMultipleBlocks && 0 < inputCount)
			{
				written = decryptor.TransformBlock(input, inputOffset, inputCount, output, written);

				inputCount = 0;
			}

			while (0 < inputCount)
			{
				written += decryptor.TransformBlock(input, inputOffset, 16, output, written);

				inputOffset += 16;
				inputCount -= 16;
			}

			// TransformFinalBlock must run even with no input left, because a decryptor can hold
			// back the last block until this call. The bytes it returns are appended after those
			// already written.
			byte[] finalBlock = decryptor.TransformFinalBlock(input, inputOffset, inputCount);
			written += ByteArrayHelper.CopyBytes(finalBlock, 0, output, written, finalBlock.Length);

			return written;
		}
	}

	public static byte[] EncryptBlocks(this Aes aes, byte[] input, int inputOffset, int inputCount, byte[] output, out int outputOffset, out int outputCount)
	{
		outputOffset = 0;
		// The encrypted data is written starting at index 16 of output, and outputCount is that
		// end position rather than the byte count. outputOffset is reported as 0, so the caller
		// reads from the start of the buffer.
		outputCount = aes.EncryptBlocks(input, inputOffset, inputCount, output, 16);

		return output;
	}

	/// <summary>
	/// Returns the output offset after the last written byte, not the count written, so a caller
	/// that starts at 16 gets 16 plus the encrypted length.
	/// </summary>
	public static int EncryptBlocks(this Aes aes, byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
	{
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
		{
			if (encryptor.CanTransformMultipleBlocks)
			{
				int wholeBlocks = (inputCount / 16) * 16;

				if (0 < wholeBlocks)
				{
					outputOffset += encryptor.TransformBlock(input, inputOffset, wholeBlocks, output, outputOffset);

					inputOffset += wholeBlocks;
					inputCount -= wholeBlocks;
				}
			}

			while (16 <= inputCount)
			{
				outputOffset += encryptor.TransformBlock(input, inputOffset, 16, output, outputOffset);

				inputOffset += 16;
				inputCount -= 16;
			}

			byte[] finalBlock = encryptor.TransformFinalBlock(input, inputOffset, inputCount);
			outputOffset += ByteArrayHelper.CopyBytes(finalBlock, 0, output, outputOffset, finalBlock.Length);

			return outputOffset;
		}
	}
}
