/*
 * Implements the password and key derivations of the PDF standard security handler, one numbered
 * method per algorithm: RC4 and MD5 revisions 2 to 4 (Algorithms 1 to 7) and AES with SHA-2 for
 * revisions 5 and 6 (2.A, 2.B, 8 to 13). The methods build on each other instead of sharing state.
 * Algorithm6 calls Algorithm4 or Algorithm5, and both of those call Algorithm2. Algorithm7 calls
 * Algorithm3 and then Algorithm6, and Algorithms 8, 9 and the revision 6 paths of 2.A, 11 and 12
 * call Algorithm2B. The caller passes in the hash, cipher and random instances, and each method
 * reinitializes them before use, so one set can serve many calls in turn.
 */
using GemBox.Binary;
using GemBox.Cryptography;
using GemBox.Numerics;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using System;
using System.Security.Cryptography;

namespace GemBox.Pdf.Security
{
    /* 7.6.3.3 Algorithm 1 */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Four-byte suffix that Algorithm1 appends to the hashed input when the object is
        /// AES-encrypted.
        /// </summary>
        static readonly byte[] sAlT = { 0x73, 0x41, 0x6C, 0x54 };

        /// <summary>
        /// Derives a per-object key from a file key of n bytes. It hashes the file key, the low 3
        /// bytes of the object number and the low 2 bytes of the generation number (least
        /// significant first), plus sAlT for AES, with MD5 and keeps min(n + 5, 16) bytes. buffer
        /// must hold n + 9 bytes. The result is either the fresh hash or the caller's
        /// objectEncryptionKey. Example: a 5-byte key hashes 10 bytes (14 with AES) and returns 10
        /// bytes, while a 16-byte key returns the whole 16-byte hash.
        /// </summary>
        public static byte[] Algorithm1(byte[] fileEncryptionKey, PdfIndirectObjectIdentifier id, bool isAes, MD5 md5, byte[] buffer, byte[] objectEncryptionKey)
        {
            int objectNumber = id.ObjectNumber;
            int generationNumber = id.GenerationNumber;

            int index = fileEncryptionKey.Length;
            int algorithmLength = index + 5;

            int length = algorithmLength;

            Block.Copy(fileEncryptionKey, 0, buffer, 0, index);

            buffer[index] = (byte)objectNumber;
            buffer[index + 1] = (byte)(objectNumber >> 8);
            buffer[index + 2] = (byte)(objectNumber >> 16);
            buffer[index + 3] = (byte)generationNumber;
            buffer[index + 4] = (byte)(generationNumber >> 8);

            if (isAes)
            {
                // Only length grows here, not algorithmLength, so the AES suffix is hashed but
                // does not change how many hash bytes are kept.
                length += Block.Copy(sAlT, 0, buffer, length, 4);
            }

            // Reset because the same MD5 instance is reused across calls.
            md5.Initialize();
            var hash = md5.ComputeHash(buffer, 0, length);

            if (algorithmLength >= 16)
            {
                return hash;
            }

            Block.Copy(hash, 0, objectEncryptionKey, 0, algorithmLength);

            return objectEncryptionKey;
        }
    }

    /* 7.6.3.4 Algorithm 2 */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// 32-byte padding table. It fills out short passwords, Algorithm4 encrypts it into U,
        /// Algorithm5 hashes it, and Algorithm7 searches for it to find where the password ends.
        /// </summary>
        static readonly byte[] paddingString = new byte[32]
        {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41,
            0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80,
            0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A 
        };

        /// <summary>
        /// Computes the RC4 file key from the user password. MD5 runs over the padded password, O,
        /// P as four little-endian bytes, the document ID and, from revision 4 with unencrypted
        /// metadata, four 0xFF bytes. From revision 3 the first length bytes are rehashed 50 times,
        /// and the result is cut to length bytes. Example: length 5 at r = 2 gives the first 5 hash
        /// bytes, and length 16 returns the hash itself.
        /// </summary>
        public static byte[] Algorithm2(string userPassword, PdfString o, int p, PdfString documentId, double r, bool encryptMetadata, int length, MD5 md5)
        {
            // Sized exactly for every part; the same r and encryptMetadata condition adds the
            // optional 4 bytes below, so the two checks must stay in step.
            var input = new byte[32 + o.Length + 4 + documentId.Length + ((r >= 4 && !encryptMetadata) ? 4 : 0)];

            PadOrTruncatePassword(userPassword, input);

            int index = 32;

            md5.Initialize();
            // index advances by the count BlockCopy reports, so O and the ID are packed back to
            // back whatever their lengths.
            index += o.Value.BlockCopy(input, index);

            input[index] = (byte)p;
            input[index + 1] = (byte)(p >> 8);
            input[index + 2] = (byte)(p >> 16);
            input[index + 3] = (byte)(p >> 24);
            index += 4;

            index += documentId.Value.BlockCopy(input, index);

            if (r >= 4 && !encryptMetadata)
            {
                input[index] = 0xFF;
                input[index + 1] = 0xFF;
                input[index + 2] = 0xFF;
                input[index + 3] = 0xFF;
                index += 4;
            }

            var hash = md5.ComputeHash(input, 0, index);

            if (r >= 3)
            {
                hash = md5.RecomputeHash(hash, 50, length);
            }

            return length == 16
                ? hash
                : Block.Resize(hash, length);
        }
    }

    /* 7.6.4.3.4 Algorithm 2.A: Retrieving the file encryption key from an encrypted document in order to open it (R=5 or 6) */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Recovers the 32-byte file key for revision 5 or 6. The owner path hashes the password, O
        /// bytes 40 to 47 and the first 48 bytes of U, then decrypts OE. The user path hashes the
        /// password and U bytes 40 to 47, then decrypts UE. Revision 5 uses a single SHA-256 and
        /// revision 6 uses Algorithm2B. The password is not verified here; a wrong one simply gives
        /// a wrong key, while Algorithm11 and Algorithm12 do the checks.
        /// </summary>
        public static byte[] Algorithm2A(string password, bool isPermissionsPassword, PdfString o, PdfString oe, PdfString u, PdfString ue, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, bool isRevision5)
        {
            byte[] pwd = ProcessAndTruncateUTF8Password(password);
            var fileEncryptionKey = new byte[32];

            if (isPermissionsPassword)
            {
                int length = pwd.Length + 8 + 48;
                var input = new byte[length];

                int index = 0;

                index += Block.Copy(pwd, 0, input, index, pwd.Length);

                index += Block.Copy(o.Value.Array, o.Value.Offset + 40, input, index, 8);

                index += u.Value.BlockCopy(input, index, 48);

                /* 2. Validation Key */
                var validationKey = isRevision5
                    ? sha256.ComputeHash(input)
                    : Algorithm2B(input, pwd, u, aes, sha256, sha384, sha512);

                /* 3. File Encryption Key */
                aes.Initialize(CipherMode.CBC, PaddingMode.None, validationKey, zeroIV);
                // The 32-byte validation key serves as an AES-256 key in CBC mode with a zero IV
                // and no padding. A 32-byte OE decrypts exactly into fileEncryptionKey.
                aes.Decrypt(oe.Value.Array, oe.Value.Offset, oe.Value.Count, fileEncryptionKey);
            }
            else
            {
                int length = pwd.Length + 8;
                var input = new byte[length];

                int index = 0;

                index += Block.Copy(pwd, 0, input, index, pwd.Length);

                index += Block.Copy(u.Value.Array, u.Value.Offset + 40, input, index, 8);

                /* 2. Validation Key */
                var validationKey = isRevision5
                    ? sha256.ComputeHash(input)
                    : Algorithm2B(input, pwd, null, aes, sha256, sha384, sha512);

                /* 5. File Encryption Key */
                aes.Initialize(CipherMode.CBC, PaddingMode.None, validationKey, zeroIV);
                // Same decryption as the owner path, applied to UE.
                aes.Decrypt(ue.Value.Array, ue.Value.Offset, ue.Value.Count, fileEncryptionKey);
            }

            return fileEncryptionKey;
        }

        /// <summary>
        /// Revision 6 hardened hash. K starts as the SHA-256 of input. Each round builds K1 from 64
        /// copies of password plus K (plus the first 48 bytes of U when u is given) and encrypts it
        /// with AES-128-CBC, using K bytes 0 to 15 as key and 16 to 31 as IV. The first 16
        /// ciphertext bytes taken mod 3 pick SHA-256, SHA-384 or SHA-512 to hash the ciphertext
        /// into the next K.
        /// </summary>
        static byte[] Algorithm2B(byte[] input, byte[] password, PdfString u, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512)
        {
            var K = sha256.ComputeHash(input);

            // Sized for the largest K, which is the 64 bytes of SHA-512. K1Length is always 64
            // times one segment, a multiple of 16, as CBC without padding requires; a 5-byte owner
            // password, for example, gives (5 + 64 + 48) × 64 = 7488.
            var K1 = new byte[(password.Length + 64 + (u != null ? 48 : 0)) * 64];

            var E = new byte[K1.Length];
            var key = new byte[16];
            var iv = new byte[16];

            // Holds the previous K length and starts at 0, which differs from the 32-byte first K,
            // so the first round always writes all of K1.
            int k1SizeMinus16 = 0;
            int i = 0;

            int K1Length, encryptedLength;
            do
            {
                K1Length = 0;

                // When K keeps its length, the password and U bytes from the last round already
                // sit at the right offsets, so only K is rewritten in each segment.
                if (K.Length != k1SizeMinus16)
                {
                    for (int j = 0; j < 64; j++)
                    {
                        K1Length += Block.Copy(password, 0, K1, K1Length, password.Length);
                        K1Length += Block.Copy(K, 0, K1, K1Length, K.Length);
                        K1Length += u != null ? u.Value.BlockCopy(K1, K1Length, 48) : 0;
                    }
                }
                else
                {
                    for (int j = 0; j < 64; j++)
                    {
                        K1Length += password.Length;
                        K1Length += Block.Copy(K, 0, K1, K1Length, K.Length);
                        K1Length += u != null ? 48 : 0;
                    }
                }

                // K is at least 32 bytes (hash outputs are 32, 48 or 64), so the key and IV can
                // always be taken from it.
                Block.Copy(K, 0, key, 0, 16);
                Block.Copy(K, 16, iv, 0, 16);

                aes.Initialize(CipherMode.CBC, PaddingMode.None, key, iv);

                encryptedLength = aes.Encrypt(K1, 0, K1Length, E, 0);

                HashAlgorithm hashAlgorithm = null;

                // The first 16 bytes of E are reversed before conversion, and the remainder of
                // that integer by 3 chooses the next hash.
                switch (new BigInteger(Block.Reverse(E, 16)).RemainderOfDivisionBy3())
                {
                    case 0: hashAlgorithm = sha256; break;
                    case 1: hashAlgorithm = sha384; break;
                    case 2: hashAlgorithm = sha512; break;
                }

                // The old length is saved before K is replaced so the next round can tell whether
                // the K1 layout shifts.
                k1SizeMinus16 = K.Length;
                K = hashAlgorithm.ComputeHash(E, 0, encryptedLength);

                // i counts completed rounds. The loop exits once at least 64 rounds are done and
                // the last ciphertext byte is at most i − 32. Example: after round 64 a last byte
                // of 31 stops the loop (31 ≤ 32), while 40 runs another round.
                i++;
            }
            while (i < 64 || E[encryptedLength - 1] > i - 32);

            // SHA-384 and SHA-512 results are cut to 32 bytes.
            return K.Length == 32
                ? K
                : Block.Resize(K, 32);
        }
    }

    /* 7.6.3.4 Algorithm 3 */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Computes the RC4 O value. The owner password, or the user password when it is null, is
        /// padded and MD5-hashed. The hash is rehashed 50 times from revision 3 and cut to length
        /// bytes when shorter than 16, giving an RC4 key. That key encrypts the padded user
        /// password, with 19 more XOR-varied passes from revision 3. With a null userPassword only
        /// the key is returned, which is how Algorithm7 uses it. At least one password must be
        /// non-null, because PadOrTruncatePassword reads its Length.
        /// </summary>
        public static byte[] Algorithm3(string ownerPassword, string userPassword, double r, int length, MD5 md5, RC4 rc4)
        {
            var input = new byte[32];

            PadOrTruncatePassword(ownerPassword ?? userPassword, input);

            md5.Initialize();
            var hash = md5.ComputeHash(input);

            if (r >= 3)
            {
                hash = md5.RecomputeHash(hash, 50);
            }

            if (length < 16)
            {
                hash = Block.Resize(hash, length);
            }

            if (userPassword == null)
            {
                return hash;
            }

            // Reuses input, since the owner password bytes are no longer needed after hashing.
            PadOrTruncatePassword(userPassword, input);

            rc4.Key = hash;
            rc4.Transform(input);

            if (r >= 3)
            {
                // ReEncrypt overwrites hash with XOR-varied keys, and hash is not read afterwards.
                rc4.ReEncrypt(hash, input, 19);
            }

            return input;
        }
    }

    /* 7.6.3.4 Algorithm 4 and 5 */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Revision 2 U value: the Algorithm2 key RC4-encrypts the 32-byte padding table.
        /// </summary>
        public static byte[] Algorithm4(string userPassword, PdfString o, int p, PdfString documentId, double r, bool encryptMetadata, int length, MD5 md5, RC4 rc4)
        {
            byte[] key = Algorithm2(userPassword, o, p, documentId, r, encryptMetadata, length, md5);

            rc4.Key = key;

            var result = new byte[32];

            rc4.Transform(paddingString, 0, result, 0, 32);

            return result;
        }

        /// <summary>
        /// Revision 3 and later U value. The MD5 of the padding table plus the document ID is
        /// RC4-encrypted with the Algorithm2 key, then 19 more times with XOR-varied keys. Those 16
        /// bytes start the 32-byte result, and the other 16 bytes are random filler.
        /// </summary>
        public static byte[] Algorithm5(string userPassword, PdfString o, int p, PdfString documentId, double r, bool encryptMetadata, int length, MD5 md5, RC4 rc4)
        {
            byte[] key = Algorithm2(userPassword, o, p, documentId, r, encryptMetadata, length, md5);

            md5.Initialize();

            var input = Block.Resize(paddingString, paddingString.Length + documentId.Length);

            documentId.Value.BlockCopy(input, paddingString.Length);

            var data = md5.ComputeHash(input);

            rc4.Key = key;
            rc4.Transform(data);

            rc4.ReEncrypt(key, data, 19);

            var result = new byte[32];

            new Random().NextBytes(result);

            Block.Copy(data, 0, result, 0, data.Length);

            return result;
        }

        /// <summary>
        /// Authenticates a user password by recomputing U with Algorithm4 (r = 2) or Algorithm5 and
        /// comparing it with the stored U. Revision 2 compares all 32 bytes; from revision 3 only
        /// the first 16 are compared, because the rest is filler.
        /// </summary>
        public static bool Algorithm6(string userPassword, PdfString o, int p, PdfString documentId, double r, bool encryptMetadata, int length, MD5 md5, RC4 rc4, PdfString u)
        {
            byte[] result =
                r == 2
                ? Algorithm4(userPassword, o, p, documentId, r, encryptMetadata, length, md5, rc4)
                : Algorithm5(userPassword, o, p, documentId, r, encryptMetadata, length, md5, rc4);

            return u.Value.BlockEquals(result, 0, r >= 3 ? 16 : result.Length);
        }

        /// <summary>
        /// Authenticates an owner password. The key from Algorithm3 decrypts O back to the padded
        /// user password, which is cut at the padding, decoded as PDFDocEncoding and checked with
        /// Algorithm6. If the bytes cannot be PDFDoc-decoded, userPassword is null and the result
        /// is false.
        /// </summary>
        public static bool Algorithm7(string ownerPassword, double r, int length, MD5 md5, RC4 rc4, PdfString o, int p, PdfString documentId, bool encryptMetadata, PdfString u, out string userPassword)
        {
            byte[] key = Algorithm3(ownerPassword, null, r, length, md5, rc4);

            var input = o.Value.ToArray();

            if (r == 2)
            {
                rc4.Key = key;
                rc4.Transform(input);
            }
            else
            {
                // ReDecrypt runs keys XOR 19 down to XOR 0, undoing Algorithm3's 19 extra passes
                // and its first plain-key pass in reverse order.
                rc4.ReDecrypt(key, input, 19);
            }

            // Example: a 5-byte user password decrypts to 5 password bytes followed by padding
            // bytes 0 to 26, so 5 is found.
            int passwordLength = FindPaddingString(input);

            if (PdfEncoding.CanPdfDocDecode(input, 0, passwordLength))
            {
                userPassword = PdfEncoding.PDFDoc.GetString(input, 0, passwordLength);
            }
            else
            {
                userPassword = null;
                return false;
            }

            return Algorithm6(userPassword, o, p, documentId, r, encryptMetadata, length, md5, rc4, u);
        }
    }

    /* 7.6.4.3.3 Algorithm 8: Computing the encryption dictionarys U (user password) and UE (user encryption) values (Security handlers of revision 6) */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Builds the revision 6 U and UE values. Sixteen random bytes split into a validation salt
        /// (first 8) and a key salt (last 8). U is Algorithm2B of the password plus validation
        /// salt, followed by all 16 salt bytes, 48 bytes in total. UE is the 32-byte file key
        /// encrypted with AES-CBC (zero IV, no padding) under Algorithm2B of the password plus key
        /// salt.
        /// </summary>
        public static byte[] Algorithm8(string password, byte[] fileEncryptionKey, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator rng, out byte[] ueBytes)
        {
            var vsalt = new byte[16];
            GetRandomBytes(rng, vsalt);

            byte[] pwd = ProcessAndTruncateUTF8Password(password);

            /* 1. Validation Key Salt */
            var input = new byte[pwd.Length + 8];

            int index = 0;
            index += Block.Copy(pwd, 0, input, index, pwd.Length);
            index += Block.Copy(vsalt, 0, input, index, 8);

            var validationKey = Algorithm2B(input, pwd, null, aes, sha256, sha384, sha512);

            /* 4. U */
            var uBytes = new byte[48];

            index = 0;
            // The 32-byte hash and the 16 salt bytes fill uBytes exactly.
            index += Block.Copy(validationKey, 0, uBytes, index, validationKey.Length);
            index += Block.Copy(vsalt, 0, uBytes, index, vsalt.Length);

            /* 3. Intermediate Key */
            Block.Copy(vsalt, 8, input, pwd.Length, 8);
            // The key salt has just replaced the validation salt in input. U must already be built
            // at this point, because validationKey is overwritten here.
            validationKey = Algorithm2B(input, pwd, null, aes, sha256, sha384, sha512);

            /* 5. UE */
            ueBytes = new byte[32];

            aes.Initialize(CipherMode.CBC, PaddingMode.None, validationKey, zeroIV);
            // A 32-byte file key encrypts without padding into exactly the 32 bytes of ueBytes.
            aes.Encrypt(fileEncryptionKey, 0, fileEncryptionKey.Length, ueBytes, 0);

            return uBytes;
        }
    }

    /* 7.6.4.3.4 Algorithm 9: Computing the encryption dictionarys O (owner password) and OE (owner encryption) values (Security handlers of revision 6) */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Owner counterpart of Algorithm8. The hashed input also carries all of U (48 bytes, as
        /// input is sized), and Algorithm2B receives u so every K1 segment includes it. It returns
        /// O and yields OE the same way, so U has to be computed first.
        /// </summary>
        public static byte[] Algorithm9(string password, byte[] fileEncryptionKey, PdfString u, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator rng, out byte[] oeBytes)
        {
            var vsalt = new byte[16];
            GetRandomBytes(rng, vsalt);

            byte[] pwd = ProcessAndTruncateUTF8Password(password);

            /* 1. Validation Key Salt */
            var input = new byte[pwd.Length + 8 + 48];

            int index = 0;
            index += Block.Copy(pwd, 0, input, index, pwd.Length);
            index += Block.Copy(vsalt, 0, input, index, 8);
            index += u.Value.BlockCopy(input, index);

            var validationKey = Algorithm2B(input, pwd, u, aes, sha256, sha384, sha512);

            /* 4. O */
            var oBytes = new byte[48];

            index = 0;
            index += Block.Copy(validationKey, 0, oBytes, index, validationKey.Length);
            index += Block.Copy(vsalt, 0, oBytes, index, vsalt.Length);

            /* 3. Intermediate Key */
            Block.Copy(vsalt, 8, input, pwd.Length, 8);

            // Second hash, now with the key salt, after O has taken the validation hash.
            validationKey = Algorithm2B(input, pwd, u, aes, sha256, sha384, sha512);

            /* 5. OE */
            oeBytes = new byte[32];

            aes.Initialize(CipherMode.CBC, PaddingMode.None, validationKey, zeroIV);
            aes.Encrypt(fileEncryptionKey, 0, fileEncryptionKey.Length, oeBytes, 0);

            return oBytes;
        }
    }

    /* 7.6.4.4.10 Algorithm 10: Encryption key algorithm (Security handlers of revision 6) */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Builds the 16-byte Perms value. It holds P in bytes 0 to 3, four 0xFF bytes, 'T' or 'F'
        /// for metadata encryption, the letters a, d and b, and four random bytes left over from
        /// the fill, all encrypted with AES-ECB under the file key. Algorithm13 checks this same
        /// layout.
        /// </summary>
        public static byte[] Algorithm10(byte[] fileEncryptionKey, int p, bool encryptMetadata, Aes aes)
        {
            var input = new byte[16];
            new Random().NextBytes(input);

            // Block.FromInt32 here and Block.ToInt32 in Algorithm13 must agree on byte order for
            // the P check to pass.
            Block.Copy(Block.FromInt32(p), 0, input, 0, 4);
            input[4] = 0xFF;
            input[5] = 0xFF;
            input[6] = 0xFF;
            input[7] = 0xFF;
            input[8] = (byte)(encryptMetadata ? 'T' : 'F');
            input[9] = (byte)'a';
            input[10] = (byte)'d';
            input[11] = (byte)'b';

            var result = new byte[16];

            // ECB mode uses no IV; zeroIV only fills the parameter.
            aes.Initialize(CipherMode.ECB, PaddingMode.None, fileEncryptionKey, zeroIV);
            aes.Encrypt(input, 0, input.Length, result, 0);

            return result;
        }
    }

    /* 7.6.4.3.4 Algorithm 11: Authenticating the user password (Security handlers of revision 6) */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Revision 5 and 6 user check: hashes the password plus U bytes 32 to 39 and compares the
        /// result with the first 32 bytes of U.
        /// </summary>
        public static bool Algorithm11(string userPassword, PdfString u, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, bool isRevision5)
        {
            byte[] pwd = ProcessAndTruncateUTF8Password(userPassword);

            var input = new byte[pwd.Length + 8];

            int length = 0;
            length += Block.Copy(pwd, 0, input, length, pwd.Length);
            length += Block.Copy(u.Value.Array, u.Value.Offset + 32, input, length, 8);

            var output = isRevision5
                ? sha256.ComputeHash(input)
                : Algorithm2B(input, pwd, null, aes, sha256, sha384, sha512);

            return u.Value.BlockEquals(output, 0, 32);
        }
    }

    /* 7.6.4.3.4 Algorithm 12: Authenticating the owner password (Security handlers of revision 6) */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Owner check: hashes the password, O bytes 32 to 39 and the first 48 bytes of U, then
        /// compares the result with the first 32 bytes of O.
        /// </summary>
        public static bool Algorithm12(string ownerPassword, PdfString o, PdfString u, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, bool isRevision5)
        {
            byte[] pwd = ProcessAndTruncateUTF8Password(ownerPassword);

            var input = new byte[pwd.Length + 8 + 48];

            int length = 0;
            length += Block.Copy(pwd, 0, input, length, pwd.Length);
            length += Block.Copy(o.Value.Array, o.Value.Offset + 32, input, length, 8);
            length += u.Value.BlockCopy(input, length, 48);

            var output = isRevision5
                ? sha256.ComputeHash(input)
                : Algorithm2B(input, pwd, u, aes, sha256, sha384, sha512);

            return o.Value.BlockEquals(output, 0, 32);
        }
    }

    /* 7.6.4.4.11 Algorithm 13: Validating the encryption key (Security handlers of revision 6) */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Decrypts Perms with AES-ECB under the file key and accepts it only if bytes 9 to 11 are
        /// a, d and b, bytes 0 to 3 equal p, and byte 8 matches the metadata flag. The first
        /// mismatch returns false.
        /// </summary>
        public static bool Algorithm13(byte[] fileEncryptionKey, PdfString perms, int p, bool encryptMetadata, Aes aes)
        {
            var output = new byte[16];

            aes.Initialize(CipherMode.ECB, PaddingMode.None, fileEncryptionKey, zeroIV);
            aes.Decrypt(perms.Value.Array, perms.Value.Offset, perms.Value.Count, output);

            if (output[9] != 'a')
            {
                return false;
            }

            if (output[10] != 'd')
            {
                return false;
            }

            if (output[11] != 'b')
            {
                return false;
            }

            if (Block.ToInt32(output, 0) != p)
            {
                return false;
            }

            if (output[8] != (encryptMetadata ? 'T' : 'F'))
            {
                return false;
            }

            return true;
        }
    }

    /* Helpers */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// All-zero IV for the CBC steps of Algorithms 2.A, 8 and 9, and a placeholder for ECB.
        /// </summary>
        static readonly byte[] zeroIV = new byte[16];

        internal static void GetRandomBytes(RandomNumberGenerator rng, byte[] buffer)
        {
            rng.GetBytes(buffer);
        }

        /// <summary>
        /// Takes at most 32 characters, writes their PDFDoc bytes at the start of buffer and fills
        /// the rest up to 32 from the padding table. Example: "abc" gives 3 bytes followed by
        /// padding bytes 0 to 28. A null password throws.
        /// </summary>
        static void PadOrTruncatePassword(string password, byte[] buffer)
        {
            if (password.Length > 32)
            {
                password = password.Substring(0, 32);
            }

            int index = PdfEncoding.PDFDoc.GetBytes(password, buffer, 0);

            if (index < 32)
            {
                Block.Copy(paddingString, 0, buffer, index, 32 - index);
            }
        }

        static byte[] ProcessAndTruncateUTF8Password(string password)
        {
            // 7.6.4.3.3 Algorithms 8, 9, 11, 12: "The UTF-8 password string shall be generated from Unicode input by processing the input string with the SASLprep (Internet RFC 4013) profile of stringprep (Internet RFC 3454) using the Output option and then converting to a UTF8 representation."
            // 7.6.4.3.3 Algorithm 2.A: "retrieving the file encryption key from an encrypted document in order to open it (R=5 or 6)":
            // "c. The UTF-8 password string shall be generated from Unicode input by processing the input string with the AuthorizationPassword profile of OpaquePassword (Internet RFC 8265), and then converting to a UTF-8 encoding."

            if (password == null)
            {
                // A null password becomes an empty array, so it is hashed like an empty password.
                return Array.Empty<byte>();
            }

            password = ProcessUTF8Password(password);

            var encoding = PdfEncoding.UTF8;

            var bytes = PdfEncodingExtensions.GetBytes((IPdfEncoding)encoding, password);

            // It must be truncated to 127 bytes for computation purposes.
            if (bytes.Length > 127)
            {
                bytes = Block.Resize(bytes, 127);
            }

            return bytes;
        }

        static string ProcessUTF8Password(string value)
        {
            return value;
        }
    }

    /* Extensions */
    static partial class PdfEncryptionAlgorithms
    {
        /// <summary>
        /// Rehashes iterationCount times, and each round hashes only the first count bytes of the
        /// previous output. Example: Algorithm2 with length 5 hashes 5-byte prefixes 50 times.
        /// </summary>
        static byte[] RecomputeHash(this MD5 md5, byte[] input, int iterationCount, int count = 16)
        {
            for (int s = 0; s < iterationCount; s++)
            {
                md5.Initialize();
                input = md5.ComputeHash(input, 0, count);
            }

            return input;
        }

        /// <summary>
        /// Applies iterationCount further RC4 passes with keys originalKey XOR 1 up to XOR
        /// iterationCount. The caller's key array is overwritten and ends as originalKey XOR
        /// iterationCount.
        /// </summary>
        static void ReEncrypt(this RC4 rc4, byte[] key, byte[] buffer, int iterationCount)
        {
            var originalKey = Block.Clone(key);

            for (int i = 1; i <= iterationCount; i++)
            {
                for (int j = 0; j < key.Length; j++)
                {
                    key[j] = (byte)(originalKey[j] ^ i);
                }

                rc4.Key = key;
                rc4.Transform(buffer);
            }
        }

        /// <summary>
        /// Runs keys XOR iterationCount down to XOR 0, one pass more than ReEncrypt, so it also
        /// reverses a first pass made with the plain key. key ends equal to its original value.
        /// </summary>
        static void ReDecrypt(this RC4 rc4, byte[] key, byte[] buffer, int iterationCount)
        {
            var originalKey = Block.Clone(key);

            for (int i = iterationCount; i >= 0; i--)
            {
                for (int j = 0; j < key.Length; j++)
                {
                    key[j] = (byte)(originalKey[j] ^ i);
                }

                rc4.Key = key;
                rc4.Transform(buffer);
            }
        }

        /// <summary>
        /// Returns the first offset from which the rest of value matches the start of the padding
        /// table, or value.Length if none does. That offset is the length of the recovered
        /// password.
        /// </summary>
        static int FindPaddingString(byte[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                if (IsPaddingString(value, i))
                {
                    return i;
                }
            }

            return value.Length;
        }

        /// <summary>
        /// Compares only value.Length − offset bytes, so a tail shorter than the table still counts
        /// as padding.
        /// </summary>
        static bool IsPaddingString(byte[] value, int offset)
        {
            for (int i = 0, to = value.Length - offset; i < to; i++)
            {
                if (value[offset + i] != paddingString[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
