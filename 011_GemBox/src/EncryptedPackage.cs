/*
 * Reads and writes password-protected packages stored as two named streams inside an OLE compound
 * document. DecryptIfEncrypted checks the compound-file signature and DecryptToMemory loads the
 * container. DecryptBytes then picks out the info and package streams, and Decrypt parses the info
 * record, derives a key from the password and salt, and decrypts the package. EncryptToStream runs
 * the reverse path: Encrypt derives a key from a fresh salt, builds the verifier, encrypts the
 * padded input and assembles the info record from CreateEncryptionHeader and
 * CreateEncryptionVerifier. The private fields hold the parsed or generated header values for one
 * operation, so each public entry point creates a new instance.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
internal sealed class EncryptedPackage
{
    public EncryptedPackage()
    {
    }
    /// <summary>
    /// Version, header and verifier values passed between the steps: Decrypt fills them from the
    /// info record, and Encrypt sets them before the Create methods serialise them.
    /// </summary>
    private ushort versionMajor;
    private ushort versionMinor;
    private uint sizeExtra;
    private byte[]? keySalt;
    private byte[]? encryptedVerifier;
    private byte[]? encryptedVerifierHash;
    /// <summary>
    /// Raw bytes of the two streams found by DecryptBytes. Either stays null when its stream is
    /// absent, and Decrypt then returns null.
    /// </summary>
    private byte[]? packageBuffer;
    private byte[]? infoBuffer;
    private enum CipherAlgorithm
    {
        ByFlags = 0x0000,
        Rc4 = 0x6801,
        Aes128 = 0x660E,
        Aes192 = 0x660F,
        Aes256 = 0x6610
    }
    private enum ProviderType
    {
        Any = 0,
        Rc4 = 1,
        Aes = 24
    }
    private enum HashAlgorithm2
    {
        Any = 0,
        Rc4 = 0x8000,
        Sha1 = 0x8004
    }
    /// <summary>
    /// These defaults describe the layout Encrypt writes: AES with a 128-bit key, SHA-1 hashing and
    /// a 16-byte salt. Decrypt overwrites them from the file.
    /// </summary>
    private EncryptionFlags2 flags = EncryptionFlags2.CryptoApi | EncryptionFlags2.Aes;
    private CipherAlgorithm algorithm = CipherAlgorithm.Aes128;
    private HashAlgorithm2 hashAlgorithm = HashAlgorithm2.Sha1;
    private int keySize = 128;
    private ProviderType providerType = ProviderType.Aes;
    private int saltSize = 16;
    private int verifierHashSize = 20;
    /// <summary>
    /// The eight-byte signature that opens every OLE compound file; HasOleSignature compares the
    /// stream's first bytes against it.
    /// </summary>
    private static readonly byte[] OleSignature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
    private MemoryStream? DecryptStream(Stream input, string password)
    {
        // A null buffer means the input did not load as a container or lacked one of the two
        // streams.
        byte[]? decryptedBuffer = DecryptBytes(input, password);
        if (decryptedBuffer != null)
            return new MemoryStream(decryptedBuffer);
        return null;
    }
    private byte[]? DecryptBytes(Stream input, string password)
    {
        using (DocumentContainer compoundDocument = new DocumentContainer())
        {
            // When TryLoad reports failure the result is null, which lets DecryptIfEncrypted fall
            // back to the original stream.
            if (!compoundDocument.TryLoad(input, false))
                return null;
            return DecryptBytes(compoundDocument, password);
        }
    }
    private byte[]? DecryptBytes(DocumentContainer compoundDocument, string password)
    {
        // Each entry from GetErrors is matched by name, and the two wanted streams are read whole
        // with aaiw. A later entry with the same name replaces an earlier one.
        foreach (EncryptionSettings compoundDocumentStreamReader in compoundDocument.GetErrors())
        {
            StreamEntry binaryReader = compoundDocumentStreamReader as StreamEntry;

            if (compoundDocumentStreamReader.GetName() == StringTable.bvwc(-1060948581))
                this.packageBuffer = binaryReader.aaiw();
            else if (compoundDocumentStreamReader.GetName() == StringTable.bvwc(-1060948510))
                this.infoBuffer = binaryReader.aaiw();
        }
        // The info buffer goes in as Decrypt's headerBuffer and the package as its streamBuffer.
        return Decrypt(password, this.infoBuffer, this.packageBuffer);
    }
    private static MemoryStream PadToBlockSize(MemoryStream stream)
    {
        // Example: a 37-byte stream has remainder 5, so 11 zero bytes are appended to reach 48. A
        // stream whose length is already a multiple of 16 is returned unchanged, with its position
        // untouched.
        int num = (int)stream.Length % 16;
        if (num != 0)
        {
            int count = 16 - num;
            stream.Seek(0, SeekOrigin.End);
            stream.Write(new byte[count], 0, count);
            stream.Position = 0;
        }
        return stream;
    }
    private byte[] CreateEncryptionHeader()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // Field order must match Decrypt: six 32-bit values, eight fixed bytes, then a
            // UTF-16LE string, so the header is 32 bytes plus the string. Decrypt reads eight
            // 32-bit values and skips the rest using the declared length.
            binaryWriter.Write((uint)flags);
            binaryWriter.Write((uint)this.sizeExtra);
            binaryWriter.Write((uint)this.algorithm);
            binaryWriter.Write((uint)this.hashAlgorithm);
            binaryWriter.Write(this.keySize);
            binaryWriter.Write((uint)this.providerType);
            binaryWriter.Write(new byte[] { 0xA0, 0xC7, 0xDC, 0x02, 0, 0, 0, 0 });
            binaryWriter.Write(Encoding.Unicode.GetBytes(StringTable.bvwc(-1060948529)));
            memoryStream.Flush();
            return memoryStream.ToArray();
        }
    }
    private byte[] CreateEncryptionVerifier()
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // Decrypt reads this back in the same order: salt length and salt, the encrypted
            // verifier, the hash size, then the encrypted verifier hash.
            binaryWriter.Write(keySalt!.Length);
            binaryWriter.Write(keySalt);
            binaryWriter.Write(encryptedVerifier!);
            binaryWriter.Write(verifierHashSize);
            binaryWriter.Write(encryptedVerifierHash!);
            memoryStream.Flush();
            return memoryStream.ToArray();
        }
    }
    private byte[] CreateEncryptionInfo(byte[] flags, byte[] content)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
            // The flags parameter holds the serialised header, while this.flags is the enum
            // written before the header's length. That length lets Decrypt find where the verifier
            // starts.
            binaryWriter.Write(this.versionMajor);
            binaryWriter.Write(this.versionMinor);
            binaryWriter.Write((uint)this.flags);
            binaryWriter.Write(flags.Length);
            binaryWriter.Write(flags);
            binaryWriter.Write(content);
            memoryStream.Flush();
            return memoryStream.ToArray();
        }
    }
    private void Encrypt(MemoryStream input, string password, out byte[] streamBuffer, out byte[] headerBuffer)
    {
        // Encrypt always writes version 3.2, so its output never takes the 4.4 path in Decrypt.
        this.versionMajor = 0x0003;
        this.versionMinor = 0x0002;
        byte[] salt;
        byte[] initialisationVector;
        using (Aes aes = Aes.Create())
        {
            // The salt is the first 16 bytes of a SHA-1 digest of a fresh random AES IV, and
            // verifierHashSize becomes the 20-byte SHA-1 length.
            initialisationVector = Digests.ComputeSha1(aes.IV);
        }
        this.verifierHashSize = initialisationVector.Length;
        this.saltSize = 16;
        this.keySalt = new byte[this.saltSize];
        Array.Copy(initialisationVector, this.keySalt, this.saltSize);
        int streamLength;
        {
            // keySalt must be set before DeriveKey reads it, and the key must exist before
            // CreateVerifier encrypts with it.
            byte[] key = DeriveKey(password);
            CreateVerifier(key);
            // The length is taken before padding so that the prefix records the real size. Padding
            // writes zero bytes into the caller's own MemoryStream.
            streamLength = (int)input.Length;
            input = EncryptedPackage.PadToBlockSize(input);
            SymmetricCipher hashEncryptionTransform = new SymmetricCipher();
            // The variable named salt holds the bkuh output for the padded bytes.
            salt = hashEncryptionTransform.bkuh(input.ToArray(), key);
            // headerBuffer becomes the package stream: an eight-byte BitConverter length followed
            // by the ciphertext, for example 37 for a 37-byte input padded to 48. streamBuffer
            // becomes the info record. In Decrypt these two buffers arrive as streamBuffer and
            // headerBuffer respectively.
            headerBuffer = new byte[salt.Length + sizeof(long)];
            Array.Copy(BitConverter.GetBytes((long)streamLength), headerBuffer, sizeof(long));
            Array.Copy(salt, 0, headerBuffer, sizeof(long), salt.Length);
            {
                byte[] flags = CreateEncryptionHeader();
                {
                    byte[] content = CreateEncryptionVerifier();
                    streamBuffer = CreateEncryptionInfo(flags, content);
                }
            }
        }
    }
    private void CreateVerifier(byte[] key)
    {
        byte[] aesIV128;
        // The verifier plaintext is a fresh 16-byte AES IV. Its SHA-1 digest is zero-padded from
        // 20 to 32 bytes before bkuh, matching the 32 bytes Decrypt reads for providers other than
        // RC4.
        using (Aes aes = Aes.Create())
            aesIV128 = aes.IV!;
        {
            SymmetricCipher hashEncryptionTransform = new SymmetricCipher();
            this.encryptedVerifier = hashEncryptionTransform.bkuh(aesIV128, key);
            byte[] encIV = Digests.ComputeSha1(aesIV128);
            byte[] iv32 = new byte[32];
            Array.Copy(encIV, iv32, encIV.Length);
            encIV = iv32;
            this.encryptedVerifierHash = hashEncryptionTransform.bkuh(encIV, key);
        }
    }
    private byte[] DeriveKey(string password)
    {
        // Salt and password are hashed once, then rehashed 50,000 times with the loop counter,
        // then once more with 0. The final digest is cut to keySize/8 bytes, for example 16 bytes
        // for a 128-bit key.
        byte[] buffer = HashEngine.ComputeKeyedHash(this.keySalt!, password);
        for (int i = 0; i < 50_000; i++)
            buffer = HashEngine.ComputeKeyedHash(i, buffer);
        buffer = HashEngine.ComputeKeyedHash(buffer, 0);
        byte[] hash = new HashEngine().ComputeKeyedDigest(buffer);
        byte[] result = new byte[this.keySize / 8];
        Array.Copy(hash, result, result.Length);
        return result;
    }
    private byte[]? Decrypt(string password, byte[]? headerBuffer, byte[]? streamBuffer)
    {
        // Missing info or package bytes give null, which DecryptIfEncrypted treats as an
        // unencrypted input.
        if (headerBuffer == null || streamBuffer == null)
            return null;
        byte[] result;
        uint flagsLength;
        byte[] content;
        using (MemoryStream headerStream = new MemoryStream(headerBuffer))
        {
            BinaryReader headerReader = new BinaryReader(headerStream);
            this.versionMajor = headerReader.ReadUInt16();
            this.versionMinor = headerReader.ReadUInt16();
            this.flags = (EncryptionFlags2)(int)headerReader.ReadUInt32();
            // Version 4.4 records are passed whole, together with the raw package, to
            // LegacyDecryptor.axnv. The field parsing below applies to every other version.
            if (this.versionMajor == 4 && this.versionMinor == 4)
                return new LegacyDecryptor().axnv(password, headerBuffer, streamBuffer);
            // flagsLength starts as the declared header size and drops by four for each 32-bit
            // field read, including the skipped flags copy. After eight fields the remainder, such
            // as the trailing string, is skipped so that the salt size is read at the right
            // offset.
            flagsLength = headerReader.ReadUInt32();
            headerReader.ReadInt32();
            flagsLength -= sizeof(uint);
            this.sizeExtra = headerReader.ReadUInt32();
            flagsLength -= sizeof(uint);
            this.algorithm = (CipherAlgorithm)(int)headerReader.ReadUInt32();
            flagsLength -= sizeof(uint);
            this.hashAlgorithm = (HashAlgorithm2)(int)headerReader.ReadUInt32();
            flagsLength -= sizeof(uint);
            this.keySize = headerReader.ReadInt32();
            flagsLength -= sizeof(uint);
            this.providerType = (ProviderType)(int)headerReader.ReadUInt32();
            flagsLength -= sizeof(uint);
            headerReader.ReadUInt32();
            flagsLength -= sizeof(uint);
            headerReader.ReadUInt32();
            flagsLength -= sizeof(uint);
            headerReader.ReadBytes((int)flagsLength);
            this.saltSize = headerReader.ReadInt32();
            this.keySalt = headerReader.ReadBytes(this.saltSize);
            // The encrypted verifier is read as 16 bytes. The verifier hash is read as 20 bytes
            // for the RC4 provider and 32 otherwise, regardless of verifierHashSize.
            this.encryptedVerifier = headerReader.ReadBytes(16);
            this.verifierHashSize = headerReader.ReadInt32();
            this.encryptedVerifierHash = headerReader.ReadBytes(this.providerType == ProviderType.Rc4 ? 20 : 32);
        }
        byte[]? key = DeriveKey(password);
        if (key == null)
            throw new InvalidOperationException(StringTable.bvwc(-1060948736));
        // The package begins with the plaintext length. bkug decrypts the rest from offset 8, and
        // the result is cut back to that length to drop block padding.
        long originalLength = BitConverter.ToInt64(streamBuffer, 0);
        streamBuffer = new SymmetricCipher().bkug(streamBuffer, sizeof(long), streamBuffer.Length - sizeof(long), key);
        if (streamBuffer.Length > originalLength)
        {
            result = new byte[originalLength];
            Array.Copy(streamBuffer, result, result.Length);
        }
        else
        {
            result = streamBuffer;
        }
        return result;
    }
    internal static bool HasOleSignature(Stream input)
    {
        // ReadByte returns -1 at end of stream, so input shorter than eight bytes fails the check.
        // The position is restored only for seekable streams, so a non-seekable one stays advanced
        // by the bytes read.
        long oldPosition = input.CanSeek ? input.Position : 0;
        try
        {
            for (int i = 0; i < 8; i++)
            {
                if (input.ReadByte() != EncryptedPackage.OleSignature[i])
                    return false;
            }
            return true;
        }
        finally
        {
            if (input.CanSeek)
                input.Position = oldPosition;
        }
    }
    public static Stream? DecryptIfEncrypted(Stream input, string? password, Func<Stream, bool> validateStream)
    {
        try
        {
            // Without the signature the input is treated as unprotected and returned as is.
            // Supplying a password for such input throws DefaultNamedRecord instead.
            bool hasPassword = !string.IsNullOrEmpty(password);
            if (!EncryptedPackage.HasOleSignature(input))
            {
                if (hasPassword)
                    throw new DefaultNamedRecord();
                return input;
            }
            // Decryption moves the input's position, so it is restored to let the caller reread
            // the original stream when null comes back.
            long oldPosition = input.CanSeek ? input.Position : 0;
            MemoryStream? unprotectedStream = EncryptedPackage.DecryptToMemory(input, password!);
            if (input.CanSeek)
                input.Position = oldPosition;
            if (unprotectedStream == null)
                return input;
            // validateStream decides whether the decrypted bytes are usable. A failure is reported
            // as a wrong password when one was given; otherwise PostScriptFunction is thrown.
            if (!validateStream(unprotectedStream))
            {
                if (hasPassword)
                    throw new InvalidPasswordException();
                throw new PostScriptFunction();
            }
            return unprotectedStream;
        }
        catch (TextProcessingException)
        {
            // A TextProcessingException yields null when no password was given; with a password it
            // propagates.
            if (string.IsNullOrEmpty(password))
                return null;
            throw;
        }
    }
    public static MemoryStream? DecryptToMemory(Stream input, string password)
    {
        // A null or empty password is replaced by a fixed default string before decryption.
        return new EncryptedPackage().DecryptStream(input, string.IsNullOrEmpty(password) ? StringTable.bvwc(-1060948634) : password);
    }
    public static void EncryptToStream(MemoryStream inputStream, Stream outputStream, string password)
    {
        // A new instance keeps this call's header fields apart from any other call.
        EncryptedPackage protectedDocument = new EncryptedPackage();

        byte[] headerBuffer, streamBuffer;
        protectedDocument.Encrypt(inputStream, password, out streamBuffer, out headerBuffer);

        using (DocumentContainer compoundDocument = new DocumentContainer())
        {
            // The info record and the package are stored under the same two names DecryptBytes
            // looks for, so the output reads back through DecryptToMemory. adlq runs after both
            // are added and before Save.
            compoundDocument.GetErrors().adlm(StringTable.bvwc(-1060948510), streamBuffer);
            compoundDocument.GetErrors().adlm(StringTable.bvwc(-1060948581), headerBuffer);
            compoundDocument.GetErrors().adlq();
            compoundDocument.Save(outputStream);
        }
    }
}
