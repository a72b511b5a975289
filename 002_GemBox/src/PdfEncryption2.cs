using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

using System;
using System.Numerics;
using System.Security.Cryptography;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S1121:Assignments should not be made from within sub-expressions", Justification = "How MD5 is used is transparent so this warning is ignored.")]
internal static class PdfEncryption2
{
    /// <summary>
    /// Appended to the MD5 input of an object key only when AES is used, after the object and
    /// generation bytes.
    /// </summary>
    private static readonly byte[] sAlT = new byte[] { 0x73, 0x41, 0x6C, 0x54 }; // "sAlT"
    /// <summary>
    /// The 32-byte padding string. Passwords shorter than 32 bytes are filled out with its leading
    /// bytes, and the revision 2 'U' entry is this string encrypted with the file key.
    /// </summary>
    private static readonly byte[] sPad = new byte[] { 0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
                                        0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };
    /// <summary>
    /// All-zero IV shared by every CBC and ECB setup in this class. It is never written to, so each
    /// call sees the same value.
    /// </summary>
    private static readonly byte[] AesIV = new byte[16];

    /// <summary>
    /// Computes the encryption key of a single PDF indirect object.
    /// </summary>
    /// <param name="key">The file encryption key.</param>
    /// <param name="indirectObjectId">The PDF indirect object identifier.</param>
    /// <param name="useAes">A value indicating whether AES encryption is to be used.</param>
    /// <param name="messageDigest">The message digest used to compute the object key.</param>
    /// <param name="input">The auxiliary buffer used to compute the object key.</param>
    /// <param name="output">The auxiliary buffer used to return a shortened object key.</param>
    /// <returns>The object encryption key.</returns>
    public static byte[] ComputeObjectKey(byte[] key, PdfIndirectObjectIdentifier indirectObjectId, bool useAes,
        MD5 messageDigest, byte[] input, byte[] output)
    {
        // Derives the key for one object: file key + 3 low bytes of the object number + 2 low
        // bytes of the generation (+ salt for AES), hashed with MD5. The input buffer must hold
        // key.Length + 9 bytes.
        int blockLength;
        int inputLength;

        // Prepare input array.

        var objNum = indirectObjectId.ObjectNumber;
        var genNum = indirectObjectId.GenerationNumber;

        blockLength = key.Length;
        // A 5-byte file key gives inputLength 10, so only 10 hash bytes are used. From a 11-byte
        // key on, the length reaches 16 and the full MD5 hash is returned.
        inputLength = blockLength + 5;

        var inputIdx = inputLength;

        ByteArrayHelpers.CopyBytes(key, 0, input, 0, blockLength);

        // Little-endian, and only 24 bits of the object number and 16 bits of the generation go
        // in. Higher bits are dropped.
        input[blockLength] = (byte)(objNum);
        input[blockLength + 1] = (byte)(objNum >> 8);
        input[blockLength + 2] = (byte)(objNum >> 16);
        input[blockLength + 3] = (byte)(genNum);
        input[blockLength + 4] = (byte)(genNum >> 8);

        if (useAes)
        {
            inputIdx += ByteArrayHelpers.CopyBytes(sAlT, 0, input, inputIdx, 4);
        }

        messageDigest.Initialize();
        var retVal = messageDigest.ComputeHash(input, 0, inputIdx);

        // The object key length is min(key length + 5, 16). The shortened key is written into the
        // caller's output buffer, which is returned as is. Its contents are replaced on the next
        // call.
        if (inputLength < 16)
        {
            ByteArrayHelpers.CopyBytes(retVal, 0, output, 0, inputLength);
            return output;
        }

        return retVal;
    }

    /// <summary>
    /// Computes the file encryption key from the user password.
    /// </summary>
    /// <param name="userPassword">The user password.</param>
    /// <param name="ownerValue">The value of the 'O' entry in the PDF encryption dictionary.</param>
    /// <param name="permissions">The value of the 'P' entry in the PDF encryption dictionary.</param>
    /// <param name="documentId">The value of the first element of 'ID' entry in the trailer.</param>
    /// <param name="revision">The revision number.</param>
    /// <param name="encryptMetadata">A value indicating whether the metadata is encrypted.</param>
    /// <param name="keyLength">The key length in bytes.</param>
    /// <param name="messageDigest">The message digest used to compute the file encryption key.</param>
    /// <returns>The file encryption key.</returns>
    public static byte[] ComputeFileKey(string userPassword, PdfString ownerValue, int permissions,
        PdfString documentId, double revision, bool encryptMetadata, int keyLength,
        MD5 messageDigest)
    {
        // 32 bytes of padded password, the 'O' value, 4 permission bytes, the document ID, and 4
        // extra bytes when revision 4+ leaves metadata unencrypted. The buffer is sized exactly to
        // this.
        var inputLen = 32 + ownerValue.Length + 4 + documentId.Length +
            (revision >= 4 && !encryptMetadata ? 4 : 0);

        var input = new byte[inputLen];

        PrepareUserPassword(userPassword, input);
        var inputIdx = 32;

        messageDigest.Initialize();

        inputIdx += ownerValue.ReadValue().CopyTo(input, inputIdx);

        // Four bytes of the permissions, least significant byte first.

        input[inputIdx] = (byte)permissions;
        input[inputIdx + 1] = (byte)(permissions >> 8);
        input[inputIdx + 2] = (byte)(permissions >> 16);
        // The uint cast makes the top byte come out without sign extension for negative permission
        // values.
        input[inputIdx + 3] = (byte)((uint)permissions >> 24);
        inputIdx += 4;

        // Pass the first element of the file's file identifier array (the value of the ID entry in the document's trailer).

        inputIdx += documentId.ReadValue().CopyTo(input, inputIdx);

        // The four 0xFF bytes must come last. Hashing them in any other place gives a different
        // key.
        if (revision >= 4 && !encryptMetadata)
        {
            input[inputIdx] = 0xff;
            input[inputIdx + 1] = 0xff;
            input[inputIdx + 2] = 0xff;
            input[inputIdx + 3] = 0xff;
            inputIdx += 4;
        }

        var resultHash = messageDigest.ComputeHash(input, 0, inputIdx);

        // Rehash the first key length bytes 50 times.

        if (revision >= 3)
        {
            // Each round hashes only the first keyLength bytes of the previous hash. With
            // keyLength 5, rounds 2..50 see 5 bytes each.
            resultHash = messageDigest.RecomputeKey(resultHash, 50, keyLength);
        }

        // MD5 gives 16 bytes. A 16-byte key returns the hash as is, and a shorter key is cut down
        // to its first keyLength bytes.
        if (keyLength == 16)
        {
            return resultHash;
        }

        return ByteArrayHelpers.ResizeBytes(resultHash, keyLength);
    }

    /// <summary>
    /// Decrypts the file encryption key of an AES-256 encrypted document with the user or the owner password.
    /// </summary>
    public static byte[] DeriveEncryptionKey(string password, bool isOwner, PdfString ownerValue, PdfString ownerEncryptionKey,
        PdfString userValue, PdfString userEncryptionKey, System.Security.Cryptography.Aes aes,
        SHA256 sha256, SHA384 sha384, SHA512 sha512, bool usingSha256)
    {
        int stepLength;
        var bytes = GetBytes(password);
        int userStepLength;
        byte[] ownerHashBytes, userHashBytes;
        var encryptionKey = new byte[32];

        // The owner check hashes password + 8-byte validation salt at offset 40 of 'O' + 48 bytes
        // of 'U'. The user check drops the 'U' part. The resulting 32-byte hash is the AES-256 key
        // that unwraps the stored file key.
        if (isOwner)
        {
            ownerHashBytes = new byte[bytes.Length + 8 + 48];
            stepLength = 0;
            stepLength += ByteArrayHelpers.CopyBytes(bytes, 0, ownerHashBytes, stepLength, bytes.Length);
            // Reads 8 bytes starting 40 bytes into the value, so the entry must be at least 48
            // bytes long.
            stepLength += ByteArrayHelpers.CopyBytes(ownerValue.ReadValue().Array, ownerValue.ReadValue().Offset + 40, ownerHashBytes, stepLength, 8);
            stepLength += userValue.ReadValue().CopyTo(ownerHashBytes, stepLength, 48);

            var hash = usingSha256 ? sha256.ComputeHash(ownerHashBytes) : ComputeAlgorithm2B(ownerHashBytes, bytes, userValue, aes, sha256, sha384, sha512);
            CipherExtensions.SetCipherParameters(aes, CipherMode.CBC, PaddingMode.None, hash, AesIV);
            // No padding and a zero IV, so the encrypted key must be a whole number of 16-byte
            // blocks. 32 bytes fit the result buffer.
            CipherExtensions.DecryptBuffer(aes, ownerEncryptionKey.ReadValue().Array, ownerEncryptionKey.ReadValue().Offset, ownerEncryptionKey.ReadValue().GetCount(), encryptionKey);
        }
        else
        {
            userHashBytes = new byte[bytes.Length + 8];
            userStepLength = 0;
            userStepLength += ByteArrayHelpers.CopyBytes(bytes, 0, userHashBytes, userStepLength, bytes.Length);
            userStepLength += ByteArrayHelpers.CopyBytes(userValue.ReadValue().Array, userValue.ReadValue().Offset + 40, userHashBytes, userStepLength, 8);

            var hash = usingSha256 ? sha256.ComputeHash(userHashBytes) : ComputeAlgorithm2B(userHashBytes, bytes, null, aes, sha256, sha384, sha512);
            CipherExtensions.SetCipherParameters(aes, CipherMode.CBC, PaddingMode.None, hash, AesIV);
            CipherExtensions.DecryptBuffer(aes, userEncryptionKey.ReadValue().Array, userEncryptionKey.ReadValue().Offset, userEncryptionKey.ReadValue().GetCount(), encryptionKey);
        }

        return encryptionKey;
    }

    /// <summary>
    /// Computes the RC4 key derived from the owner password or, when the user password is given, the encrypted padded user password.
    /// </summary>
    public static byte[] ComputeRc4Key(string ownerPassword, string? userPassword, double revision, int keyLength,
        MD5 messageDigest, Rc4Cipher rc4)
    {
        var padded = new byte[32];
        // With no owner password, the user password is hashed in its place.
        PrepareUserPassword(ownerPassword ?? userPassword, padded);

        messageDigest.Initialize();
        var hash = messageDigest.ComputeHash(padded);

        if (revision >= 3)
        {
            // Rehashes the full 16 bytes 50 times. The result is only cut to keyLength afterwards.
            hash = messageDigest.RecomputeKey(hash, 50, 16);
        }

        if (keyLength < 16)
        {
            hash = ByteArrayHelpers.ResizeBytes(hash, keyLength);
        }

        // When only the key is wanted, return before the user password is encrypted. This is how
        // owner authentication gets its key.
        if (userPassword == null)
        {
            return hash;
        }

        PrepareUserPassword(userPassword, padded);
        rc4.SetKey(hash);
        rc4.Transform(padded);

        if (revision >= 3)
        {
            // Revision 3+ adds 19 more RC4 passes. The key is XOR-ed with 1..19 and the hash array
            // is changed in place during these passes.
            rc4.TransformForwardRounds(hash, padded, 19);
        }

        return padded;
    }

    /// <summary>
    /// Computes the value of the 'U' entry for revision 2.
    /// </summary>
    public static byte[] ComputeUserValueRevision2(string userPassword, PdfString ownerValue, int permissions,
        PdfString documentId, double revision, bool encryptMetadata, int keyLength,
        MD5 messageDigest, Rc4Cipher rc4)
    {
        var fileKey = ComputeFileKey(userPassword, ownerValue, permissions,
                                     documentId, revision, encryptMetadata,
                                     keyLength, messageDigest);

        rc4.SetKey(fileKey);
        var result = new byte[32];
        rc4.Transform(sPad, 0, result, 0, 32);
        return result;
    }

    /// <summary>
    /// Computes the value of the 'U' entry for revision 3 or greater.
    /// </summary>
    public static byte[] ComputeUserValueRevision3(string userPassword, PdfString ownerValue, int permissions,
        PdfString documentId, double revision, bool encryptMetadata, int keyLength,
        MD5 messageDigest, Rc4Cipher rc4)
    {
        var fileKey = ComputeFileKey(userPassword, ownerValue, permissions,
                                     documentId, revision, encryptMetadata,
                                     keyLength, messageDigest);

        messageDigest.Initialize();

        // Copies the 32-byte padding string into a longer buffer so the document ID can be
        // appended right after it.
        var concatenatedBytes = ByteArrayHelpers.ResizeBytes(sPad, sPad.Length + documentId.Length);
        documentId.ReadValue().CopyTo(concatenatedBytes, sPad.Length);

        var result = messageDigest.ComputeHash(concatenatedBytes);

        rc4.SetKey(fileKey);
        rc4.Transform(result);
        // Changes fileKey in place. It is not used after this point.
        rc4.TransformForwardRounds(fileKey, result, 19);

        var value = new byte[32];
        // Only the first 16 bytes are significant. The remaining 16 are random filler, so two
        // calls with the same input give different values.
        RandomNumberGenerator.Fill(value);
        ByteArrayHelpers.CopyBytes(result, 0, value, 0, result.Length);

        return value;
    }

    /// <summary>
    /// Only the first 16 bytes are compared for revision 3+, because the rest of 'U' is random.
    /// Revision 2 compares all 32 bytes.
    /// </summary>
    public static bool CheckUserPassword(string password, PdfString ownerValue, int permissions,
        PdfString documentId, double revision, bool encryptMetadata, int keyLength,
        MD5 messageDigest, Rc4Cipher rc4, PdfString userValue)
    {
        byte[] validationValue;

        if (revision == 2)
        {
            validationValue = ComputeUserValueRevision2(password, ownerValue, permissions,
                                                        documentId, revision, encryptMetadata, keyLength,
                                                        messageDigest, rc4);
        }
        else
        {
            validationValue = ComputeUserValueRevision3(password, ownerValue, permissions,
                                                        documentId, revision, encryptMetadata, keyLength,
                                                        messageDigest, rc4);
        }

        var userBytes = userValue.ReadValue();
        return userBytes.StartsWith(validationValue, 0, revision >= 3 ? 16 : validationValue.Length);
    }

    /// <summary>
    /// Recovers the user password from the owner password and checks it.
    /// </summary>
    public static bool TryAuthenticateOwner(string ownerPassword, double revision, int keyLength,
        MD5 messageDigest, Rc4Cipher rc4, PdfString ownerValue, int permissions, PdfString documentId,
        bool encryptMetadata, PdfString userValue, out string? password)
    {
        // Revision 2 undoes 'O' with a single RC4 pass. Later revisions undo the 20 passes with
        // keys XOR-ed with 19 down to 0. RC4 is symmetric, so the reverse order undoes the forward
        // encryption.
        var key = ComputeRc4Key(ownerPassword, null, revision, keyLength, messageDigest, rc4);

        var passwordBytes = ownerValue.ReadValue().ToArray();
        if (revision == 2)
        {
            rc4.SetKey(key);
            rc4.Transform(passwordBytes);
        }
        else
        {
            rc4.TransformReverseRounds(key, passwordBytes, 19);
        }

        // The recovered password ends where the padding string starts. Bytes that are not valid
        // PDFDocEncoding mean a wrong owner password.
        var length = GetPdfDocPasswordLength(passwordBytes);

        if (PdfEncoding.IsPdfDocBytes(passwordBytes, 0, length))
        {
            password = PdfEncoding.PDFDoc.DecodeString(passwordBytes, 0, length);
        }
        else
        {
            password = null;
            return false;
        }

        return CheckUserPassword(password, ownerValue, permissions,
                                 documentId, revision, encryptMetadata, keyLength,
                                 messageDigest, rc4, userValue);
    }

    /// <returns>The value of the 'U' entry of length 48 bytes.</returns>
    public static byte[] BuildUserEntryRevision6(string userPassword, byte[] fileKey, System.Security.Cryptography.Aes aes,
        SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator random,
        out byte[] encryptionKey)
    {
        byte[] bytes;
        int stepLength, keyStepLength;

        // 16 random bytes: the first 8 are the validation salt and the last 8 the key salt. Both
        // are stored after the 32-byte hash, giving 48 bytes.
        var key = new byte[16];
        FillRandomBytes(random, key);

        bytes = GetBytes(userPassword);
        var hashBytes = new byte[bytes.Length + 8];

        stepLength = 0;
        stepLength += ByteArrayHelpers.CopyBytes(bytes, 0, hashBytes, stepLength, bytes.Length);
        stepLength += ByteArrayHelpers.CopyBytes(key, 0, hashBytes, stepLength, 8);

        var hash = ComputeAlgorithm2B(hashBytes, bytes, null, aes, sha256, sha384, sha512);

        var theKeyValue = new byte[48];

        keyStepLength = 0;
        keyStepLength += ByteArrayHelpers.CopyBytes(hash, 0, theKeyValue, keyStepLength, hash.Length);
        keyStepLength += ByteArrayHelpers.CopyBytes(key, 0, theKeyValue, keyStepLength, key.Length);

        // Swaps in the key salt over the validation salt. The second hash is the key used to wrap
        // the file key.
        ByteArrayHelpers.CopyBytes(key, 8, hashBytes, bytes.Length, 8);

        hash = ComputeAlgorithm2B(hashBytes, bytes, null, aes, sha256, sha384, sha512);

        encryptionKey = new byte[32];
        CipherExtensions.SetCipherParameters(aes, CipherMode.CBC, PaddingMode.None, hash, AesIV);
        // The file key must be a multiple of 16 bytes, since no padding is used. 32 bytes give a
        // 32-byte encrypted key.
        CipherExtensions.EncryptBuffer(aes, fileKey, 0, fileKey.Length, encryptionKey, 0);
        return theKeyValue;
    }

    /// <returns>The value of the 'O' entry of length 48 bytes.</returns>
    public static byte[] BuildOwnerEntryRevision6(string password, byte[] fileKey, PdfString userValue,
        System.Security.Cryptography.Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, RandomNumberGenerator random,
        out byte[] encryptionKey)
    {
        int stepLength;
        byte[] bytes, hashBytes;
        int keyStepLength;

        var key = new byte[16];
        FillRandomBytes(random, key);

        bytes = GetBytes(password);
        hashBytes = new byte[bytes.Length + 8 + 48];

        stepLength = 0;
        stepLength += ByteArrayHelpers.CopyBytes(bytes, 0, hashBytes, stepLength, bytes.Length);
        stepLength += ByteArrayHelpers.CopyBytes(key, 0, hashBytes, stepLength, 8);
        // Copies all of 'U' here. The buffer leaves room for only 48 bytes, so a longer 'U' would
        // not fit.
        stepLength += userValue.ReadValue().CopyTo(hashBytes, stepLength);

        var hash = ComputeAlgorithm2B(hashBytes, bytes, userValue, aes, sha256, sha384, sha512);

        var theKeyValue = new byte[48];

        keyStepLength = 0;
        keyStepLength += ByteArrayHelpers.CopyBytes(hash, 0, theKeyValue, keyStepLength, hash.Length);
        keyStepLength += ByteArrayHelpers.CopyBytes(key, 0, theKeyValue, keyStepLength, key.Length);

        ByteArrayHelpers.CopyBytes(key, 8, hashBytes, bytes.Length, 8);

        hash = ComputeAlgorithm2B(hashBytes, bytes, userValue, aes, sha256, sha384, sha512);

        encryptionKey = new byte[32];
        CipherExtensions.SetCipherParameters(aes, CipherMode.CBC, PaddingMode.None, hash, AesIV);
        CipherExtensions.EncryptBuffer(aes, fileKey, 0, fileKey.Length, encryptionKey, 0);
        return theKeyValue;
    }

    /// <returns><see langword="true"/> if validation is successful; otherwise, <see langword="false"/>.</returns>
    public static bool ValidateUserPasswordRevision6(string password, PdfString userValue, System.Security.Cryptography.Aes aes,
        SHA256 sha256, SHA384 sha384, SHA512 sha512, bool usingSha256)
    {
        var bytes = GetBytes(password);
        var hashBytes = new byte[bytes.Length + 8];
        var stepLength = 0;

        stepLength += ByteArrayHelpers.CopyBytes(bytes, 0, hashBytes, stepLength, bytes.Length);
        // The validation salt sits right after the 32-byte hash in 'U'.
        stepLength += ByteArrayHelpers.CopyBytes(userValue.ReadValue().Array, userValue.ReadValue().Offset + 32, hashBytes, stepLength, 8);

        // Compute hash.
        var hash = usingSha256 ? sha256.ComputeHash(hashBytes) : ComputeAlgorithm2B(hashBytes, bytes, null, aes, sha256, sha384, sha512);

        return userValue.ReadValue().StartsWith(hash, 0, 32);
    }

    /// <returns><see langword="true"/> if validation is successful; otherwise, <see langword="false"/>.</returns>
    public static bool ValidateOwnerPasswordRevision6(string password, PdfString ownerValue,
        PdfString userValue, System.Security.Cryptography.Aes aes, SHA256 sha256, SHA384 sha384, SHA512 sha512, bool usingSha256)
    {
        var bytes = GetBytes(password);
        var hashBytes = new byte[bytes.Length + 8 + 48];

        var hashLength = 0;
        hashLength += ByteArrayHelpers.CopyBytes(bytes, 0, hashBytes, hashLength, bytes.Length);
        hashLength += ByteArrayHelpers.CopyBytes(ownerValue.ReadValue().Array, ownerValue.ReadValue().Offset + 32, hashBytes, hashLength, 8);
        hashLength += userValue.ReadValue().CopyTo(hashBytes, hashLength, 48);

        var hash = usingSha256 ? sha256.ComputeHash(hashBytes) : ComputeAlgorithm2B(hashBytes, bytes, userValue, aes, sha256, sha384, sha512);

        // Only the first 32 bytes, the stored hash, are compared. The salts that follow are not
        // part of the check.
        return ownerValue.ReadValue().StartsWith(hash, 0, 32);
    }

    /// <returns><see langword="true"/> if validation is successful; otherwise, <see langword="false"/>.</returns>
    public static bool ValidatePermissions(byte[] fileKey, PdfString encryptedValue, int permissions,
                                            bool encryptMetadata, System.Security.Cryptography.Aes aes)
    {
        var decryptedPerms = new byte[16];
        // ECB with the file key. The 16-byte 'Perms' block holds P in bytes 0-3, 'T'/'F' in byte 8
        // and "adb" in bytes 9-11.
        CipherExtensions.SetCipherParameters(aes, CipherMode.ECB, PaddingMode.None, fileKey, AesIV);
        CipherExtensions.DecryptBuffer(aes, encryptedValue.ReadValue().Array, encryptedValue.ReadValue().Offset, encryptedValue.ReadValue().GetCount(), decryptedPerms);

        // The "adb" marker shows the key was right before the other fields are trusted.
        if (decryptedPerms[9] != 0x61 /*'a'*/)
        {
            return false;
        }
        if (decryptedPerms[10] != 0x64 /*'d'*/)
        {
            return false;
        }
        if (decryptedPerms[11] != 0x62 /*'b'*/)
        {
            return false;
        }

        if (ByteArrayHelpers.ReadInt32(decryptedPerms, 0) != permissions)
        {
            return false;
        }

        // Byte 8 is 'T' when metadata is encrypted and 'F' when it is not.
        if (decryptedPerms[8] != (encryptMetadata ? 'T' : 'F'))
        {
            return false;
        }

        return true;
    }

    internal static void FillRandomBytes(RandomNumberGenerator random, byte[] bytes)
    {
        random.GetBytes(bytes);
    }

    /// <summary>
    /// Fills exactly 32 bytes: the PDFDoc-encoded password followed by the padding. An empty
    /// password becomes the whole padding string.
    /// </summary>
    private static void PrepareUserPassword(string userPassword, byte[] result)
    {
        // Truncate the password to 32 characters.

        if (userPassword.Length > 32)
        {
            userPassword = userPassword.Substring(0, 32);
        }

        // Convert the password to bytes using PDFDocEncoding.
        var len = PdfEncoding.PDFDoc.EncodeTo(userPassword.AsSpan(), result, 0);

        // Pad with the padding string.
        if (len < 32)
        {
            ByteArrayHelpers.CopyBytes(sPad, 0, result, len, 32 - len);
        }
    }

    /// <summary>
    /// Converts the password to bytes and truncates them to 127 bytes.
    /// </summary>
    /// <param name="value">The password value.</param>
    /// <returns>Password as bytes.</returns>
    private static byte[] GetBytes(string value)
    {
        // A null password gives an empty byte array, which hashes the same as an empty password.
        if (value == null)
        {
            return Array.Empty<byte>();
        }

        value = Normalize(value);

        var hashBytes = PdfEncodingExtensions.GetBytes(PdfEncoding.GetDefaultEncoding(), value.AsSpan());

        // The AES-256 handler limits passwords to 127 bytes. Longer input is cut to its first 127
        // bytes.
        if (hashBytes.Length > 127)
        {
            hashBytes = ByteArrayHelpers.ResizeBytes(hashBytes, 127);
        }

        return hashBytes;
    }

    private static string Normalize(string value)
    {
        return value;
    }

    /// <summary>
    /// Gets the MD5 hash value of specified input.
    /// </summary>
    /// <param name="messageDigest">The instance of MD5 class.</param>
    /// <param name="input">Data for which the hash needs to be computed.</param>
    /// <param name="iterations">Number of iterations.</param>
    /// <param name="length">Number of bytes from input to be include in the computation of the MD5 hash.</param>
    /// <returns>The MD5 hash value of specified input.</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S1121:Assignments should not be made from within sub-expressions", Justification = "How MD5 is used is transparent so this warning is ignored.")]
    private static byte[] RecomputeKey(this MD5 messageDigest, byte[] input, int iterations, int length)
    {
        // With 0 iterations the input is returned unchanged, and its length is not cut.
        for (var i = 0; i < iterations; i++)
        {
            messageDigest.Initialize();
            input = messageDigest.ComputeHash(input, 0, length);
        }

        return input;
    }

    // Encrypts the data with the key XOR-ed with the round numbers 1 to rounds.
    private static void TransformForwardRounds(this Rc4Cipher rc4, byte[] key, byte[] data, int rounds)
    {
        // The caller's key array keeps the XOR of the last round after this returns.
        var originalKey = ByteArrayHelpers.CloneBytes(key);
        for (var round = 1; round <= rounds; round++)
        {
            for (var i = 0; i < key.Length; i++)
            {
                key[i] = (byte)(originalKey[i] ^ round);
            }

            rc4.SetKey(key);
            rc4.Transform(data);
        }
    }

    // Decrypts the data with the key XOR-ed with the round numbers rounds down to 0.
    private static void TransformReverseRounds(this Rc4Cipher rc4, byte[] key, byte[] data, int rounds)
    {
        var originalKey = ByteArrayHelpers.CloneBytes(key);
        // Runs rounds + 1 passes, down to round 0, which is the plain key.
        for (var round = rounds; round >= 0; round--)
        {
            for (var i = 0; i < key.Length; i++)
            {
                key[i] = (byte)(originalKey[i] ^ round);
            }

            rc4.SetKey(key);
            rc4.Transform(data);
        }
    }

    // Gets the length of the password that precedes the padding string.
    private static int GetPdfDocPasswordLength(byte[] passwordBytes)
    {
        for (var i = 0; i < passwordBytes.Length; i++)
        {
            if (IsPaddingAt(passwordBytes, i))
            {
                return i;
            }
        }

        return passwordBytes.Length;
    }

    /// <summary>
    /// Compares only up to the end of the buffer, so a trailing prefix of the padding string also
    /// counts as padding.
    /// </summary>
    private static bool IsPaddingAt(byte[] passwordBytes, int index)
    {
        for (int i = 0, count = passwordBytes.Length - index; i < count; i++)
        {
            if (passwordBytes[index + i] != sPad[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Computes the hash value used by the AES-256 security handler.
    /// </summary>
    /// <param name="initialValue">The initial value.</param>
    /// <param name="userPassword">The password bytes.</param>
    /// <param name="saltValues">The 'U' entry used with the owner password, or <see langword="null"/>.</param>
    /// <param name="aes">The AES algorithm.</param>
    /// <returns>The hash value.</returns>
    private static byte[] ComputeAlgorithm2B(byte[] initialValue, byte[] userPassword, PdfString? saltValues, System.Security.Cryptography.Aes aes,
        SHA256 messageDigest256, SHA384 messageDigest384, SHA512 messageDigest512)
    {
        int inputLength;
        var hashBytes = messageDigest256.ComputeHash(initialValue);
        // Sized for 64 copies of password + the longest hash (64) + salt, so no round can overflow
        // it.
        var input = new byte[(userPassword.Length + 64 + (saltValues != null ? 48 : 0)) * 64];
        var buffer = new byte[input.Length];
        HashAlgorithm? messageDigest;
        var key = new byte[16];
        var iv = new byte[16];
        var previousLength = 0;
        var round = 0;
        int length;

        do
        {
            inputLength = 0;

            // Build key sequence
            // K1 = (password + hash + salt) repeated 64 times.
            if (hashBytes.Length != previousLength)
            {
                for (var i = 0; i < 64; i++)
                {
                    inputLength += ByteArrayHelpers.CopyBytes(userPassword, 0, input, inputLength, userPassword.Length);
                    inputLength += ByteArrayHelpers.CopyBytes(hashBytes, 0, input, inputLength, hashBytes.Length);
                    inputLength += saltValues != null ? saltValues.ReadValue().CopyTo(input, inputLength, 48) : 0;
                }
            }
            else
            {
                // The password and the salt are already in place.
                for (var i = 0; i < 64; i++)
                {
                    inputLength += userPassword.Length;
                    inputLength += ByteArrayHelpers.CopyBytes(hashBytes, 0, input, inputLength, hashBytes.Length);
                    inputLength += saltValues != null ? 48 : 0;
                }
            }

            ByteArrayHelpers.CopyBytes(hashBytes, 0, key, 0, 16);
            ByteArrayHelpers.CopyBytes(hashBytes, 16, iv, 0, 16);

            // Encrypt the input with AES-128 in CBC mode.
            CipherExtensions.SetCipherParameters(aes, CipherMode.CBC, PaddingMode.None, key, iv);
            length = CipherExtensions.EncryptBuffer(aes, input, 0, inputLength, buffer, 0);

            // The first 16 bytes of the output as an unsigned big-endian integer modulo 3 select the hash algorithm.
            messageDigest = null;
            // Reverses 16 bytes and adds a zero byte, so BigInteger reads a non-negative
            // big-endian value.
            switch ((int)(new BigInteger(ByteArrayHelpers.ReverseBytes(buffer, 16, 17)) % 3))
            {
                case 0:
                    messageDigest = messageDigest256;
                    break;
                case 1:
                    messageDigest = messageDigest384;
                    break;
                case 2:
                    messageDigest = messageDigest512;
                    break;
            }

            previousLength = hashBytes.Length;
            hashBytes = messageDigest!.ComputeHash(buffer, 0, length);
            round++;
        }
        while (round < 64 || buffer[length - 1] > round - 32);

        if (hashBytes.Length == 32)
        {
            return hashBytes;
        }

        // SHA-384 and SHA-512 results are cut to their first 32 bytes.
        return ByteArrayHelpers.ResizeBytes(hashBytes, 32);
    }
}
