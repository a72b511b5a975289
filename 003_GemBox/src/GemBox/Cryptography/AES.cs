/*
 * Encrypts and decrypts raw byte blocks with AES in ECB mode with no padding, so no IV is used and
 * every input length must be a whole number of 16-byte blocks. Decryption reads a sub-range of the
 * input through a CryptoStream. Encryption writes the whole input and returns the bytes it
 * produced.
 */
using System.IO;
using System.Security.Cryptography;
namespace GemBox.Cryptography;
internal sealed class AES
{
    private readonly int keySize = 128;
    #region Internal functions
    internal byte[] AESDecrypt(byte[] data, int index, int count, byte[] key)
    {
        byte[] dataOut = null;
        using Aes encoder = Aes.Create();
        encoder.Mode = CipherMode.ECB;
        encoder.Padding = PaddingMode.None;
        encoder.KeySize = keySize;
        var decryptor = encoder.CreateDecryptor(key, null);
        using var ms = new MemoryStream(data, index, count);
        using var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);
        // The buffer is sized from the whole input array rather than from count, so when the range
        // is shorter than the array, the trailing bytes stay zero.
        dataOut = new byte[data.Length];
        // A single read may return fewer bytes than requested, so reading repeats until the stream ends.
        int total = 0, read;
        while (total < dataOut.Length && (read = cs.Read(dataOut, total, dataOut.Length - total)) > 0) total += read;
        return dataOut;
    }
    internal byte[] AESEncrypt(byte[] data, byte[] key)
    {
        ICryptoTransform encryptor;
        using (Aes encoder = Aes.Create())
        {
            encoder.Mode = CipherMode.ECB;
            encoder.Padding = PaddingMode.None;
            encoder.KeySize = keySize;
            encryptor = encoder.CreateEncryptor(key, null);
        }

        using var ms = new MemoryStream();
        // FlushFinalBlock finishes the transform before ms is read. With PaddingMode.None, an
        // input whose length is not a multiple of 16 makes it throw.
        using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write)) { cs.Write(data, 0, data.Length); cs.FlushFinalBlock(); }
        return ms.ToArray();
    }
    #endregion
}
