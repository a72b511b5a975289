/// <summary>
/// Runs AES encryption and decryption over a byte range into a caller-supplied output array, and
/// sets mode, padding, key and IV on any symmetric algorithm. Each call creates and disposes its
/// own transform, passes whole 16-byte blocks through TransformBlock, then leaves the remainder and
/// padding to TransformFinalBlock. The overloads with out parameters wrap the overloads that return
/// an int.
/// </summary>
internal static class CipherExtensions
{
    public static void SetCipherParameters(this System.Security.Cryptography.SymmetricAlgorithm algorithm, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, byte[] key, byte[] iv)
    {
        algorithm.Mode = mode;
        algorithm.Padding = padding;
        algorithm.Key = key;
        algorithm.IV = iv;
    }

    public static byte[] DecryptBuffer(this System.Security.Cryptography.Aes aes, byte[] input, int offset, int count, byte[] output, out int outputOffset, out int outputCount)
    {
        outputOffset = 0;
        // outputCount is the number of bytes written from index 0, and outputOffset is always 0
        // here.
        outputCount = aes.DecryptBuffer(input, offset, count, output);
        return output;
    }

    public static int DecryptBuffer(this System.Security.Cryptography.Aes aes, byte[] input, int offset, int count, byte[] output)
    {
        using (var decryptor = aes.CreateDecryptor())
        {
            var written = 0;

            if (decryptor.CanTransformMultipleBlocks)
            {
                if (count > 0)
                {
                    // When the decryptor can take many blocks, the whole range goes in one call. A
                    // padded decryptor may hold back the last block, and the zero-length
                    // TransformFinalBlock below then releases it with the padding removed.
                    written = decryptor.TransformBlock(input, offset, count, output, written);
                    count = 0;
                }
            }
            else
            {
                while (count > 0)
                {
                    // Otherwise the range is fed one 16-byte block at a time, moving offset
                    // forward and shrinking count.
                    written += decryptor.TransformBlock(input, offset, 0x10, output, written);
                    offset += 0x10;
                    count -= 0x10;
                }
            }

            var finalBlock = decryptor.TransformFinalBlock(input, offset, count);
            written += ByteArrayHelpers.CopyBytes(finalBlock, 0, output, written, finalBlock.Length);

            return written;
        }
    }

    public static byte[] EncryptBuffer(this System.Security.Cryptography.Aes aes, byte[] input, int offset, int count, byte[] output, out int outputOffset, out int outputCount)
    {
        outputOffset = 0;
        // Encryption starts writing at output index 16. outputCount receives the end position (16
        // plus the bytes written), not just the byte count.
        outputCount = aes.EncryptBuffer(input, offset, count, output, 16);
        return output;
    }

    public static int EncryptBuffer(this System.Security.Cryptography.Aes aes, byte[] input, int offset, int count, byte[] output, int outputOffset)
    {
        using (var encryptor = aes.CreateEncryptor())
        {
            if (encryptor.CanTransformMultipleBlocks)
            {
                // Rounds count down to a multiple of 16. For 37 bytes, 32 go through
                // TransformBlock and the last 5 reach TransformFinalBlock to be padded.
                var wholeBlocks = count / 16 * 16;

                if (wholeBlocks > 0)
                {
                    outputOffset += encryptor.TransformBlock(input, offset, wholeBlocks, output, outputOffset);
                    offset += wholeBlocks;
                    count -= wholeBlocks;
                }
            }
            else
            {
                while (count >= 16)
                {
                    outputOffset += encryptor.TransformBlock(input, offset, 16, output, outputOffset);
                    offset += 16;
                    count -= 16;
                }
            }

            var finalBlock = encryptor.TransformFinalBlock(input, offset, count);
            outputOffset += ByteArrayHelpers.CopyBytes(finalBlock, 0, output, outputOffset, finalBlock.Length);

            return outputOffset;
        }
    }
}
