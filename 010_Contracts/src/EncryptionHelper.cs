/*
 * Sets up an encrypted client stream over an existing stream. The peer's RSA public key is read
 * from the stream as a length-prefixed CSP blob and imported. A fresh AES key and IV are then
 * generated, packed by RijndaelParameters.GetBlob, RSA-encrypted and written back length-prefixed
 * in the same format. Finally the stream is wrapped in an EncryptingStream built from those
 * parameters. The read and the write must happen in this order on the same stream, so both ends
 * agree on framing.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Contracts
{
    public static class EncryptionHelper
    {
        public static readonly PaddingMode AesPadding = PaddingMode.PKCS7;

        public static Stream CreateClientStream(Stream stream, string source, bool throw_on_read_error)
        {
            using (var reader = StreamHelper.CreateBinaryReader(stream))
            {
                // The format is a 32-bit byte count followed by that many bytes of key blob.
                int length = reader.ReadInt32();
                byte[] bytes = reader.ReadBytes(length);

                return CreateClientStream(stream, bytes, source, throw_on_read_error);
            }
        }

        public static Stream CreateClientStream(Stream stream, byte[] public_key, string source, bool throw_on_read_error)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                // The imported key stays in this provider instance and is not persisted to the
                // machine key store.
                rsa.PersistKeyInCsp = false;
                rsa.ImportCspBlob(public_key);

                Aes aes = new AesCryptoServiceProvider();
                //CBC is default.
                aes.Padding = EncryptionHelper.AesPadding;

                //It is important that we generate a whole new IV, we could perhaps have a
                // single random IV at server start up and use it, but it defeats the purpose
                // of using an IV a bit, each connection should use a new one.
                aes.GenerateIV();
                aes.GenerateKey();
                RijndaelParameters rp = new RijndaelParameters
                {
                    iv = aes.IV,
                    key = aes.Key,
                    block_size = aes.BlockSize,
                    key_length = aes.KeySize
                };
                byte[] blob = rp.GetBlob();
                // True selects OAEP padding, so the packed blob must fit within the RSA key's OAEP
                // size limit.
                byte[] encrypted_blob = rsa.Encrypt(blob, true);

                using (BinaryWriter writer = StreamHelper.CreateBinaryWriter(stream))
                {
                    // Written as a count and then the bytes, mirroring how the public key was
                    // read.
                    writer.Write(encrypted_blob.Length);
                    writer.Write(encrypted_blob, 0, encrypted_blob.Length);
                }

                EncryptingStream s = new EncryptingStream(stream, rp) { ShouldThrow = throw_on_read_error };
                return s;
            }
        }
    }

    public class RijndaelParameters
    {
        public byte[] iv;
        public byte[] key;
        public int key_length;
        public int block_size;

        /// <summary>
        /// Layout: block size, IV length, IV bytes, key_length, key bytes. The key's byte count is
        /// not written, so a reader must derive it from key_length in bits (256 gives 32 bytes).
        /// </summary>
        public byte[] GetBlob()
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                writer.Write(block_size);
                writer.Write(iv.Length);
                writer.Write(iv);
                writer.Write(key_length);
                writer.Write(key);
                writer.Flush();

                return ms.ToArray();
            }
        }
    }
}
