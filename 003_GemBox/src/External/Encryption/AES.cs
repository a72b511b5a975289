/*
 * Wraps RijndaelManaged as an AES cipher in ECB mode with no padding and no IV, for the standard
 * encryption path in OpenXmlEncryption. AESDecrypt works on a slice of a buffer, and AESEncrypt
 * works on a whole array. Each method builds its own cipher object per call, so the class keeps no
 * state beyond the fixed key size.
 */
using System.IO;
using System.Security.Cryptography;

namespace External.Encryption {
    internal sealed class AES {

        /// <summary>
        /// Assigned to KeySize before either transform is created, and nothing in the class changes
        /// it.
        /// </summary>
        private int _keyBits = 128;

        public AES() {
        }

        internal byte[] AESDecrypt(byte[] ciphertext, int offset,
            int length,  byte[] key) {

            // Create an RijndaelManaged object
            // with the specified key.

            byte[] plaintext = null;

            using (RijndaelManaged aesAlg = new RijndaelManaged()) {
                // ECB uses no IV, which is why CreateDecryptor below gets null.
                aesAlg.Mode = CipherMode.ECB;
                aesAlg.Padding = PaddingMode.None;
                aesAlg.KeySize = _keyBits;

                // Create a decryptor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(key, null);

                // Create the streams used for decryption. 
                using (MemoryStream msDecrypt = new MemoryStream(ciphertext, offset, length)) {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {

                        // Read the decrypted bytes from the decrypting stream
                        // and place them in a byte array.
                        plaintext = new byte[length];
                        int total = 0, read;
                        // CryptoStream.Read may return fewer bytes than asked for, so reading
                        // repeats until the buffer is full or the stream ends. A short stream
                        // leaves trailing zeros in plaintext.
                        while (total < plaintext.Length && (read = csDecrypt.Read(plaintext, total, plaintext.Length - total)) > 0) {
                            total += read;
                        }
                    }
                }
            }

            return plaintext;
        }

        internal byte[] AESEncrypt(byte[] clearData, byte[] key) {
            ICryptoTransform encryptor;

            using (RijndaelManaged aesAlg = new RijndaelManaged()) {
                aesAlg.Mode = CipherMode.ECB;
                // With no padding, the input must already fill whole 16-byte blocks.
                // OpenXmlEncryption pads the package with PadToBlockSize and the verifier hash to
                // 32 bytes before calling here.
                aesAlg.Padding = PaddingMode.None;
                aesAlg.KeySize = _keyBits;

                // Create an encryptor to perform the stream transform.
                encryptor = aesAlg.CreateEncryptor(key, null);
            }

            // Create the streams used for encryption.
            using (MemoryStream msEncrypt = new MemoryStream()) {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
                    // Write all data to the crypto stream and flush it.
                    csEncrypt.Write(clearData, 0, clearData.Length);
                    // FlushFinalBlock pushes the last block into msEncrypt before ToArray reads
                    // it. Because nothing is padded, the result has the same length as clearData.
                    csEncrypt.FlushFinalBlock();
                }

                // Get the encrypted array of bytes.
                return msEncrypt.ToArray();
            }
        }
    }
}
