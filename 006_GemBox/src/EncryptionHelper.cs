using System;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

internal static class EncryptionHelper
{
    private static readonly byte[] saltMarker = new byte[] { 115, 65, 108, 84 };
    private static readonly byte[] passwordPadding = new byte[] { 40, 191, 78, 94, 78, 117, 138, 65, 100, 0, 78, 86, 255, 250, 1, 8, 46, 46, 0, 182, 208, 104, 62, 128, 47, 12, 169, 254, 100, 83, 105, 122 };
    private static readonly byte[] zeroIv = new byte[16];

    /// <summary>
    /// Per-object key: base key plus the low 3 bytes of the object number and the low 2 bytes of
    /// the generation, plus the salt marker for AES, hashed with MD5. The key length is the base
    /// length + 5 capped at 16, e.g. a 5-byte key gives 10 bytes.
    /// </summary>
    public static byte[] HashWithHeader(byte[] source, ContentToken objNum, bool isAesV, MD5 md5, byte[] temp, byte[] buffer)
    {
        int l = source.Length;
        int objectNumber = objNum.bhts();
        int generationNumber = objNum.bhtt();
        // temp must hold at least l + 9 bytes, and buffer at least keyLength bytes when keyLength
        // < 16.
        int keyLength = l + 5, length = keyLength;
        ByteArrayHelper.CopyBytes(source, 0, temp, 0, l);
        temp[l] = (byte)objectNumber;
        temp[l + 1] = (byte)(objectNumber >> 8);
        temp[l + 2] = (byte)(objectNumber >> 16);
        temp[l + 3] = (byte)generationNumber;
        temp[l + 4] = (byte)(generationNumber >> 8);
        if (isAesV)
        {
            length += ByteArrayHelper.CopyBytes(saltMarker, 0, temp, length, 4);
        }
        md5.Initialize();
        var hash = md5.ComputeHash(temp, 0, length);
        if (keyLength < 16)
        {
            ByteArrayHelper.CopyBytes(hash, 0, buffer, 0, keyLength);
            // The returned buffer is the caller's reused array, so it is overwritten on the next
            // call.
            return buffer;
        }
        return hash;
    }

    public static byte[] ComputeVerifierHash(string password, ByteSequence oarr, int permissions, ByteSequence parr, double encryptionDictionaryRevision, bool encryptMetadata, int keyLength, MD5 md5)
    {
        // Buffer size: 32 padded password bytes, O, 4 permission bytes, file identifier, and 4
        // more only when revision >= 4 and metadata is not encrypted.
        byte[] buffer = new byte[32 + oarr.GetLength() + 4 + parr.GetLength() + (encryptionDictionaryRevision >= 4 && !encryptMetadata ? 4 : 0)];

        // Put the padded password in the buffer.
        PadPassword(password, buffer);
        int bufferOffset = 32;

        // Initialize hashing function.
        md5.Initialize();

        // Add the O array.
        bufferOffset += oarr.GetSegment().CopyTo(buffer, bufferOffset);

        // Add the permissions, low-order byte first.
        buffer[bufferOffset] = (byte)permissions;
        buffer[bufferOffset + 1] = (byte)(permissions >> 8);
        buffer[bufferOffset + 2] = (byte)(permissions >> 16);
        buffer[bufferOffset + 3] = (byte)(permissions >> 24);
        bufferOffset += 4;

        // Add the file identifier.
        bufferOffset += parr.GetSegment().CopyTo(buffer, bufferOffset);

        if (encryptionDictionaryRevision >= 4 && !encryptMetadata)
        {
            buffer[bufferOffset] = byte.MaxValue;
            buffer[bufferOffset + 1] = byte.MaxValue;
            buffer[bufferOffset + 2] = byte.MaxValue;
            buffer[bufferOffset + 3] = byte.MaxValue;

            bufferOffset += 4;
        }

        // Hash the buffer for the first time.
        byte[] hash = md5.ComputeHash(buffer, 0, bufferOffset);

        if (encryptionDictionaryRevision >= 3)
        {
            // Each round rehashes only the first keyLength bytes of the previous hash.
            hash = md5.HashRepeatedly(hash, 50, keyLength);
        }

        // Return the first keyLength bytes.
        if (keyLength == 16)
        {
            return hash;
        }
        else
        {
            return ByteArrayHelper.CopyTruncated(hash, keyLength);
        }
    }

    /// <summary>
    /// Recovers the 32-byte file key by decrypting UE or OE with a key hashed from the password,
    /// the key salt at bytes 40-47 of U or O and, for the user key, 48 bytes of O.
    /// </summary>
    public static byte[] DeriveEncryptionKey(string password, bool isUserKey, ByteSequence uarr, ByteSequence ukarr, ByteSequence oarr, ByteSequence okarr, Aes aes256, SHA256 sha256, SHA384 sha384, SHA512 sha512, bool hashByteIsX = false)
    {
        int bufferOffset;
        byte[] passwordBytes = GetPasswordBytes(password);
        byte[] iterationHash;
        byte[] temp;

        byte[] fileKey = new byte[32];
        if (isUserKey)
        {
            temp = new byte[passwordBytes.Length + 8 + 48];
            bufferOffset = 0;
            bufferOffset += ByteArrayHelper.CopyBytes(passwordBytes, 0, temp, bufferOffset, passwordBytes.Length);
            bufferOffset += ByteArrayHelper.CopyBytes(uarr.GetSegment().data, uarr.GetSegment().start + 40, temp, bufferOffset, 8);
            bufferOffset += oarr.GetSegment().CopyTo(temp, bufferOffset, 48);

            iterationHash = hashByteIsX ? sha256.ComputeHash(temp) : ComputeHardenedHash(temp, passwordBytes, oarr, aes256, sha256, sha384, sha512);
            // The IV is all zeros and there is no padding, so the encrypted key must be a whole
            // number of 16-byte blocks.
            AesExtensions.Configure(aes256, CipherMode.CBC, PaddingMode.None, iterationHash, zeroIv);

            AesExtensions.DecryptBlocks(aes256, ukarr.GetSegment().data, ukarr.GetSegment().start, ukarr.GetSegment().GetLength(), fileKey);
        }
        else
        {
            temp = new byte[passwordBytes.Length + 8];
            bufferOffset = 0;
            bufferOffset += ByteArrayHelper.CopyBytes(passwordBytes, 0, temp, bufferOffset, passwordBytes.Length);
            bufferOffset += ByteArrayHelper.CopyBytes(oarr.GetSegment().data, oarr.GetSegment().start + 40, temp, bufferOffset, 8);

            iterationHash = hashByteIsX ? sha256.ComputeHash(temp) : ComputeHardenedHash(temp, passwordBytes, null, aes256, sha256, sha384, sha512);
            AesExtensions.Configure(aes256, CipherMode.CBC, PaddingMode.None, iterationHash, zeroIv);

            AesExtensions.DecryptBlocks(aes256, okarr.GetSegment().data, okarr.GetSegment().start, okarr.GetSegment().GetLength(), fileKey);
        }
        return fileKey;
    }

    /// <summary>
    /// Iterated hash: each round encrypts 64 copies of password+hash(+48 extra bytes) with
    /// AES-128-CBC keyed from the hash, then picks SHA-256/384/512 from the first 16 encrypted
    /// bytes mod 3.
    /// </summary>
    private static byte[] ComputeHardenedHash(byte[] k, byte[] pwd, ByteSequence uk, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512)
    {
        int count, i;
        int bufferOffset;
        int length;
        byte[] hash = sha256.ComputeHash(k);
        // Sized for the largest hash (64 bytes) so no round needs to reallocate.
        byte[] k2 = new byte[(pwd.Length + 64 + (uk != null ? 48 : 0)) * 64];
        byte[] e2 = new byte[k2.Length];
        byte[] aesKey = new byte[16];
        byte[] aesIv = new byte[16];
        int rLength = 0;
        count = 0;
        do
        {
            bufferOffset = 0;
            // Password and extra bytes stay at fixed positions while the hash length does not
            // change, so only the hash bytes are rewritten.
            if (hash.Length != rLength) // First round or the hash length differs from the previous round.
            {
                for (i = 0; i < 64; i++)
                {
                    bufferOffset += ByteArrayHelper.CopyBytes(pwd, 0, k2, bufferOffset, pwd.Length);
                    bufferOffset += ByteArrayHelper.CopyBytes(hash, 0, k2, bufferOffset, hash.Length);
                    bufferOffset += uk != null ? uk.GetSegment().CopyTo(k2, bufferOffset, 48) : 0;
                }
            }
            else // Same hash length as before, so only the hash bytes need to be replaced.
            {
                for (i = 0; i < 64; i++)
                {
                    bufferOffset += pwd.Length;
                    bufferOffset += ByteArrayHelper.CopyBytes(hash, 0, k2, bufferOffset, hash.Length);
                    bufferOffset += uk != null ? 48 : 0;
                }
            }

            ByteArrayHelper.CopyBytes(hash, 0, aesKey, 0, 16);
            ByteArrayHelper.CopyBytes(hash, 16, aesIv, 0, 16);
            AesExtensions.Configure(aes, CipherMode.CBC, PaddingMode.None, aesKey, aesIv);
            length = AesExtensions.EncryptBlocks(aes, k2, 0, bufferOffset, e2, 0);

            HashAlgorithm hashAlgorithm = null;
            // The 16 bytes are reversed and a 0 byte appended, giving a non-negative big-endian
            // number mod 3.
            switch ((int)((new BigInteger(ByteArrayHelper.ReverseCopy(e2, 16, 16 + 1))) % 3))
            {
                case 0:
                    hashAlgorithm = sha256;
                    break;
                case 1:
                    hashAlgorithm = sha384;
                    break;
                case 2:
                    hashAlgorithm = sha512;
                    break;
            }

            rLength = hash.Length;
            hash = hashAlgorithm.ComputeHash(e2, 0, length);
            count++;
        } while (count < 64 || e2[length - 1] > (count - 32));

        if (hash.Length == 32)
        {
            return hash;
        }
        else
        {
            // SHA-384/512 results are cut to 32 bytes so the caller always gets a 32-byte key.
            return ByteArrayHelper.CopyTruncated(hash, 32);
        }
    }

    public static byte[] DeriveKeyBytes(string ownerPassword, string userPassword, double encryptionDictionaryRevision, int keyLength, MD5 md5, HashState rc4)
    {
        byte[] passwordBytes = new byte[32];

        // With an owner password the key is derived from it, otherwise from the user password;
        // both null throws in PadPassword.
        PadPassword(ownerPassword ?? userPassword, passwordBytes);
        md5.Initialize();
        byte[] hash = md5.ComputeHash(passwordBytes);

        if (encryptionDictionaryRevision >= 3)
        {
            /* Do the following 50 times: Take the whole output from the
             * previous MD5 hash and pass it as input into a new MD5 hash. */
            hash = md5.HashRepeatedly(hash, 50, 16);
        }

        // Set the encryption key to the first n bytes of the output from the final MD5 hash, where n is the key length.
        if (keyLength < 16)
        {
            hash = ByteArrayHelper.CopyTruncated(hash, keyLength);
        }

        // Without a second password, the encryption key is the result.
        if (userPassword == null)
        {
            return hash;
        }

        // Pad the user password.
        PadPassword(userPassword, passwordBytes);

        /* Initialize the RC4 object with the encryption key,
         * then pass the padded user password to the RC4 algorithm. */
        rc4.artr(hash);
        // RC4 encrypts passwordBytes in place; it becomes the returned value.
        rc4.artt(passwordBytes);

        if (encryptionDictionaryRevision >= 3)
        {
            /* Do the following 19 times:
             *  Take the output from the previous RC4 algorithm.
             *  Create a byte array in which each byte is the result of applying an XOR operation between
             *  the original encryption key and a number from 1 to 19.
             *  Use this byte array and output from the previous RC4 algorithm as inputs into a new RC4 algorithm.
             *  Use the output of the last RC4 algorithm as the output of the algorithm. */
            rc4.ApplyRc4Rounds(hash, passwordBytes, 19);
        }

        // Return the output as the result of the algorithm.
        return passwordBytes;
    }

    public static byte[] ComputeFirstKey(string password, ByteSequence oarr, int permissions, ByteSequence parr, double encryptionDictionaryRevision, bool encryptMetadata, int keyLength, MD5 md5, HashState rc4)
    {
        byte[] hash = ComputeVerifierHash(password, oarr, permissions, parr, encryptionDictionaryRevision, encryptMetadata, keyLength, md5);

        // Pass the hash as input as the RC4 encryption key.
        rc4.artr(hash);

        // Pass the padding string as the input into the RC4 algorithm.
        byte[] buffer = new byte[32]; // Passwords are always 32 bytes.
        rc4.artt(passwordPadding, 0, buffer, 0, 32);

        // Return the output from the RC4 algorithm as the result of the algorithm.
        return buffer;
    }

    public static byte[] ComputeSecondKey(string password, ByteSequence oarr, int permissions, ByteSequence parr, double encryptionDictionaryRevision, bool encryptMetadata, int keyLength, MD5 md5, HashState rc4)
    {
        byte[] hash = ComputeVerifierHash(password, oarr, permissions, parr, encryptionDictionaryRevision, encryptMetadata, keyLength, md5);

        // Initialize hashing function.
        md5.Initialize();

        /* Pass the padding string and the file identifier
         * as inputs into the MD5 hash. */
        byte[] input = ByteArrayHelper.CopyTruncated(passwordPadding, passwordPadding.Length + parr.GetLength());
        parr.GetSegment().CopyTo(input, passwordPadding.Length);
        byte[] lastHashsum = md5.ComputeHash(input);

        // Set the RC4 encryption key to the hash.
        rc4.artr(hash);

        // Use the hash and result of the last MD5 hashing as the key and input respectively for the RC4 algorithm.
        rc4.artt(lastHashsum);
        // Continues from the first RC4 pass with keys XORed by 1 to 19, so 20 passes in all.
        rc4.ApplyRc4Rounds(hash, lastHashsum, 19);

        // Generate a random input byte array.
        byte[] input2 = new byte[32]; // Passwords are always 32 bytes.
        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            FillRandom(rng, input2);
        }

        // Copy first bytes of the output into the input byte array.
        ByteArrayHelper.CopyBytes(lastHashsum, 0, input2, 0, lastHashsum.Length);

        // Return the padded result.
        return input2;
    }

    public static bool VerifyKey(string password, ByteSequence oarr, int permissions, ByteSequence parr, double encryptionDictionaryRevision, bool encryptMetadata, int keyLength, MD5 md5, HashState rc4, ByteSequence oarrToCompare)
    {
        byte[] result;
        if (encryptionDictionaryRevision == 2)
        {
            result = ComputeFirstKey(password, oarr, permissions, parr, encryptionDictionaryRevision, encryptMetadata, keyLength,
                md5, rc4);
        }
        else
        {
            result = ComputeSecondKey(password, oarr, permissions, parr, encryptionDictionaryRevision, encryptMetadata, keyLength,
                md5, rc4);
        }

        ByteSlice expected = oarrToCompare.GetSegment();

        // From revision 3 on, only the first 16 bytes are compared, since the rest are random.
        return expected.Matches(result, 0, encryptionDictionaryRevision >= 3 ? 16 : result.Length);
    }

    public static bool TryUnprotect(string password, double encryptionDictionaryRevision, int keyLength, MD5 md5, HashState rc4, ByteSequence okarr, int permissions, ByteSequence uarr, bool encryptMetadata, ByteSequence uarrToCompare, out string userPassword)
    {
        // Passing null as the user password returns just the owner-derived RC4 key.
        byte[] key = DeriveKeyBytes(password, null, encryptionDictionaryRevision, keyLength, md5, rc4);

        byte[] userPasswordInOArr = okarr.GetSegment().ToArray();
        if (encryptionDictionaryRevision == 2)
        {
            rc4.artr(key);
            rc4.artt(userPasswordInOArr);
        }
        else
        {
            // Undoes the 20 RC4 passes by applying the XOR keys from 19 down to 0.
            rc4.ApplyRc4RoundsReverse(key, userPasswordInOArr, 19);
        }

        // The user password ends where the tail of the decrypted bytes matches the start of the
        // padding string.
        int length = GetPasswordLength(userPasswordInOArr);

        if (ByteReaderFactory.aaqe(userPasswordInOArr, 0, length))
        {
            userPassword = ByteReaderFactory.aapy().__n32ff3203103607a499a5d762(userPasswordInOArr, 0, length);
        }
        else
        {
            userPassword = null;
            return false;
        }
        return VerifyKey(userPassword, okarr, permissions, uarr, encryptionDictionaryRevision, encryptMetadata, keyLength, md5, rc4, uarrToCompare);
    }

    public static byte[] EncryptSecret(string userPassword, byte[] key, Aes aes256, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator rng, out byte[] ue)
    {
        byte[] validationSalt = new byte[16];
        FillRandom(rng, validationSalt);

        byte[] passwordBytes = GetPasswordBytes(userPassword);
        byte[] pwd = new byte[passwordBytes.Length + 8];
        int temp = 0;
        temp += ByteArrayHelper.CopyBytes(passwordBytes, 0, pwd, temp, passwordBytes.Length);
        temp += ByteArrayHelper.CopyBytes(validationSalt, 0, pwd, temp, 8);
        byte[] uValidationKey = ComputeHardenedHash(pwd, passwordBytes, null, aes256, sha256, sha384, sha512);
        byte[] u = new byte[48];
        temp = 0;
        temp += ByteArrayHelper.CopyBytes(uValidationKey, 0, u, temp, uValidationKey.Length);
        temp += ByteArrayHelper.CopyBytes(validationSalt, 0, u, temp, validationSalt.Length);

        // Reuses pwd with the key salt (salt bytes 8-15) in place of the validation salt; the hash
        // must use the same layout as on reading.
        ByteArrayHelper.CopyBytes(validationSalt, 8, pwd, passwordBytes.Length, 8);
        byte[] uKeySalt = ComputeHardenedHash(pwd, passwordBytes, null, aes256, sha256, sha384, sha512);
        ue = new byte[32];

        AesExtensions.Configure(aes256, CipherMode.CBC, PaddingMode.None, uKeySalt, zeroIv);
        // The key must be 32 bytes so the output fits in ue with no padding.
        AesExtensions.EncryptBlocks(aes256, key, 0, key.Length, ue, 0);

        return u;
    }

    public static byte[] EncryptSecretWithKey(string ownerPassword, byte[] key, ByteSequence uarr, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator rng, out byte[] oe)
    {
        int count;

        byte[] validationSalt = new byte[16];
        FillRandom(rng, validationSalt);

        byte[] passwordBytes = GetPasswordBytes(ownerPassword);
        byte[] pwd = new byte[passwordBytes.Length + 8 + 48];
        int temp = 0;
        temp += ByteArrayHelper.CopyBytes(passwordBytes, 0, pwd, temp, passwordBytes.Length);
        temp += ByteArrayHelper.CopyBytes(validationSalt, 0, pwd, temp, 8);
        // Copies all of U; pwd holds only 48 bytes for it, so U must be 48 bytes.
        temp += uarr.GetSegment().CopyTo(pwd, temp);
        byte[] oValidationKey = ComputeHardenedHash(pwd, passwordBytes, uarr, aes, sha256, sha384, sha512);
        byte[] o = new byte[48];
        count = 0;
        count += ByteArrayHelper.CopyBytes(oValidationKey, 0, o, count, oValidationKey.Length);
        count += ByteArrayHelper.CopyBytes(validationSalt, 0, o, count, validationSalt.Length);

        ByteArrayHelper.CopyBytes(validationSalt, 8, pwd, passwordBytes.Length, 8);
        byte[] oKeySalt = ComputeHardenedHash(pwd, passwordBytes, uarr, aes, sha256, sha384, sha512);
        oe = new byte[32];

        AesExtensions.Configure(aes, CipherMode.CBC, PaddingMode.None, oKeySalt, zeroIv);
        AesExtensions.EncryptBlocks(aes, key, 0, key.Length, oe, 0);

        return o;
    }

    public static bool VerifyKeyHash(string userPassword, ByteSequence u, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, bool hashByteIsX = false)
    {
        byte[] passwordBytes = GetPasswordBytes(userPassword);
        byte[] input = new byte[passwordBytes.Length + 8];
        int bufferOffset = 0;
        bufferOffset += ByteArrayHelper.CopyBytes(passwordBytes, 0, input, bufferOffset, passwordBytes.Length);
        bufferOffset += ByteArrayHelper.CopyBytes(u.GetSegment().data, u.GetSegment().start + 32, input, bufferOffset, 8);

        byte[] uValidationHash = hashByteIsX ? sha256.ComputeHash(input) : ComputeHardenedHash(input, passwordBytes, null, aes, sha256, sha384, sha512);
        return u.GetSegment().Matches(uValidationHash, 0, 32);
    }

    public static bool VerifyAgileKey(string ownerPassword, ByteSequence o, ByteSequence u, Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, bool hashByteIsX = false)
    {
        byte[] passwordBytes = GetPasswordBytes(ownerPassword);
        byte[] input = new byte[passwordBytes.Length + 8 + 48];
        int bufferOffset = 0;
        bufferOffset += ByteArrayHelper.CopyBytes(passwordBytes, 0, input, bufferOffset, passwordBytes.Length);
        bufferOffset += ByteArrayHelper.CopyBytes(o.GetSegment().data, o.GetSegment().start + 32, input, bufferOffset, 8);
        bufferOffset += u.GetSegment().CopyTo(input, bufferOffset, 48);
        byte[] oValidationHash = hashByteIsX ? sha256.ComputeHash(input) : ComputeHardenedHash(input, passwordBytes, u, aes, sha256, sha384, sha512);
        return o.GetSegment().Matches(oValidationHash, 0, 32);
    }

    public static bool VerifyMarker(byte[] perms, ByteSequence parr, int permissions, bool encryptMetadata, Aes aes)
    {
        byte[] p2 = new byte[16];
        // ECB with no padding: the Perms value must be exactly one 16-byte block.
        AesExtensions.Configure(aes, CipherMode.ECB, PaddingMode.None, perms, zeroIv);
        AesExtensions.DecryptBlocks(aes, parr.GetSegment().data, parr.GetSegment().start, parr.GetSegment().GetLength(), p2);

        // Verify if on bytes 9-11 there is the ASCII string "adb".
        if (p2[9] != 97)
        {
            return false;
        }
        if (p2[10] != 100)
        {
            return false;
        }
        if (p2[11] != 98)
        {
            return false;
        }

        // Verify if bytes 0-3 of the decrypted Perms entry, treated as an integer, equal the permissions.
        if (ByteArrayHelper.ReadInt32(p2, 0) != permissions)
        {
            return false;
        }

        // Verify byte 8: it must equal 'T' if encryptMetadata is true or 'F' if it is false, otherwise the password did not decrypt the file encryption key correctly.
        if (p2[8] != (encryptMetadata ? 84 : 70))
        {
            return false;
        }

        return true;
    }

    internal static void FillRandom(RandomNumberGenerator rng, byte[] buffer)
    {
        rng.GetBytes(buffer);
    }

    /// <summary>
    /// Keeps at most 32 characters and pads to 32 bytes with the padding string; if encoding yields
    /// more than 32 bytes the write overruns the buffer.
    /// </summary>
    private static void PadPassword(string password, byte[] buffer)
    {
        if (password.Length > 32)
        {
            password = password.Substring(0, 32);
        }
        int num = ByteReaderFactory.aapy().__naf0cfd044cd287c788a96f72(password.AsSpan(), buffer, 0);
        if (num < 32)
        {
            ByteArrayHelper.CopyBytes(passwordPadding, 0, buffer, num, 32 - num);
        }
    }

    private static byte[] GetPasswordBytes(string password)
    {
        if (password == null)
        {
            return Array.Empty<byte>();
        }
        password = NormalizePassword(password);
        byte[] bytes = EncodingExtensions.bfll(ByteReaderFactory.aaqc(), password.AsSpan());
        // Encoded passwords are capped at 127 bytes.
        if (bytes.Length > 127)
        {
            bytes = ByteArrayHelper.CopyTruncated(bytes, 127);
        }
        return bytes;
    }

    private static string NormalizePassword(string password)
    {
        return password;
    }

    private static byte[] HashRepeatedly(this MD5 md5, byte[] input, int iterationCount, int hashLength)
    {
        for (int i = 0; i < iterationCount; i++)
        {
            md5.Initialize();
            // Each round hashes only the first hashLength bytes of the previous output, so
            // hashLength must not exceed 16.
            input = md5.ComputeHash(input, 0, hashLength);
        }
        return input;
    }

    private static void ApplyRc4Rounds(this HashState rc4, byte[] key, byte[] name, int iterationCount)
    {
        // key is overwritten in place, so the caller's key holds the last XORed value afterwards.
        byte[] originalKey = ByteArrayHelper.Clone(key);
        for (int i = 1; i <= iterationCount; i++)
        {
            // Applying XOR operation between the original encryption key and each number between 1 and iterationCount for each byte.
            for (int j = 0; j < key.Length; j++)
            {
                key[j] = (byte)(originalKey[j] ^ i);
            }

            // 1 value per setup.
            rc4.artr(key);

            rc4.artt(name);
        }
    }

    private static void ApplyRc4RoundsReverse(this HashState rc4, byte[] key, byte[] name, int iterationCount)
    {
        byte[] originalKey = ByteArrayHelper.Clone(key);
        for (int i = iterationCount; i >= 0; i--)
        {
            // Applying XOR operation between the original encryption key and each number between iterationCount and 0 for each byte.
            for (int j = 0; j < key.Length; j++)
            {
                key[j] = (byte)(originalKey[j] ^ i);
            }

            // 1 value per setup.
            rc4.artr(key);

            rc4.artt(name);
        }
    }

    private static int GetPasswordLength(byte[] input)
    {
        for (int i = 0; i < input.Length; i++)
        {
            if (StartsPadding(input, i))
            {
                return i;
            }
        }
        return input.Length;
    }

    private static bool StartsPadding(byte[] input, int index)
    {
        // Only the remaining tail is compared, so a tail of one matching byte counts as padding;
        // indexes past 32 bytes would overrun the padding array.
        for (int j = 0, length = input.Length - index; j < length; j++)
        {
            if (input[index + j] != passwordPadding[j])
            {
                return false;
            }
        }
        return true;
    }
}
