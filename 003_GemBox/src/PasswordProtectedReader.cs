/*
 * Password handling for an encrypted document. A key is derived by hashing the salt with the
 * password bytes. A cipher for block 0 checks it by decrypting the stored verifier and its hash
 * and comparing the verifier's computed hash. On a match the key is stored, and ProcessBlock later
 * rekeys a cipher per block from it. ExtractFileSystem decrypts a named entry and rebuilds its
 * inner entries as a new POIFS file system.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using External.NPOI.POIFS.FileSystem;

internal sealed partial class PasswordProtectedReader : DocumentEncryptor
{
    /// <summary>
    /// -1 means no size has been set, and GetDataSize throws while it holds.
    /// </summary>
    private long dataSize = -1L;
    private int keySize = -1;

    public override bool IsPassword(string password)
    {
        var summary = GetDocument().GetDocumentSummary();
        var key = DeriveKey(password, summary);
        try
        {
            // Block 0 with mode 2 builds a fresh cipher just for checking the verifier.
            var encryptor = CreateCipher(null, 0, GetDocument(), key, 2);
            var encryptedVerifier = summary.GetEncryptedVerifier();
            var verifier = new byte[encryptedVerifier.Length];
            // The same cipher instance handles the verifier first and its hash second; keep this
            // order if the cipher carries state between calls.
            encryptor.ProcessBytes(encryptedVerifier, 0, encryptedVerifier.Length, verifier);
            // SetSalt receives the decrypted verifier before the comparison, whether or not the
            // password turns out to match.
            SetSalt(verifier);
            var encryptedVerifierHash = summary.GetEncryptedVerifierHash();
            byte[] expected = encryptor.DecryptBlock(encryptedVerifierHash);
            var computedHash = CryptoFactory.CreateHash(summary.GetHashAlgorithm()).ComputeHash(verifier);
            // Only a match stores the key; a mismatch returns false and leaves the current key as
            // it was.
            if (ArrayComparer2.AreEqual(computedHash, expected))
            {
                SetSecretKey(key);
                return true;
            }
        }
        catch (CryptographicException e)
        {
            // Only cryptographic failures are wrapped; other exceptions propagate unchanged.
            throw new EncryptionException(e);
        }

        return false;
    }

    public override CipherBlock ProcessBlock(CipherBlock encryptor, int block)
    {
        var document = GetDocument();
        var password = GetSecretKey();
        return CreateCipher(encryptor, block, document, password, 2);
    }

    protected static CipherBlock CreateCipher(
                                      CipherBlock encryptor, int block, ObjectRecord2 document,
                                      IBinaryPayload password, int encryptionMode)
    {
        var algorithm = document.GetDocumentSummary().GetHashAlgorithm();
        byte[] bytes = new byte[4];
        // The block number is appended as four little-endian bytes, so block 1 adds 01 00 00 00
        // after the key.
        LittleEndianHelper.WriteUInt32(bytes, 0, (uint)block);
        var hash = CryptoFactory.CreateHash(algorithm).ComputeHash(Enumerable.ToArray(Enumerable.Concat(password.GetKey(), bytes)));
        var info = document.GetSummaryInfo();
        var defaultKeyBits = info.GetColorComponents();
        // The hash is sized to GetColorComponents() / 8 bytes; a value of 40 gives 5 bytes, which
        // are then resized again to 16.
        hash = CryptoFactory.MakeArray(hash, defaultKeyBits / 8);
        if (defaultKeyBits == 40)
        {
            hash = CryptoFactory.MakeArray(hash, 16);
        }

        var password1 = new KeyMaterial2(hash, password.GetIV());
        // A passed-in cipher is reused and rekeyed, and a new one is built only when none is
        // given.
        if (encryptor == null)
        {
            encryptor = CryptoFactory.CreateEncryptor(password1, info.GetFunction(), default(BoxFlags?), null, encryptionMode);
        }
        else
        {
            encryptor.Reinitialize(encryptionMode, password1);
        }

        return encryptor;
    }

    protected static IBinaryPayload DeriveKey(string password, BinaryRecordBase summary)
    {
        // Passwords longer than 255 characters use only their first 255; a 300-character password
        // hashes like its prefix.
        if (password.Length > 255)
        {
            password = password.Substring(0, 255);
        }

        var hash = CryptoFactory.CreateHash(summary.GetHashAlgorithm()).ComputeHash(Enumerable.ToArray(Enumerable.Concat(summary.GetSalt(), ByteConverter.GetUnicodeBytes(password))));
        return new KeyMaterial2(hash, summary.GetHeader().InitVector);
    }

    public override Stream OpenStream(DirectoryNode directory)
    {
        // This reader never opens streams this way and always throws.
        throw new IOException(StringTable.GetLabel(-535738465));
    }

    public override Stream DecryptStream(Stream stream, int offset, int size)
    {
        return new CipherStream(this, stream, offset, size);
    }

    public POIFSFileSystem ExtractFileSystem(DirectoryNode directory, string entryName)
    {
        var entry = (DocumentEntryNode)directory.GetEntry(entryName);
        var input = directory.CreateDocumentInputStream((Entry)entry);
        var buffer = new MemoryStream();
        StreamIO.Copy(input, buffer);
        input.Close();
        // The whole entry is copied into memory first, and the decrypting stream then reads from
        // that copy.
        var stream = new MemoryBackedStream(this, buffer.ToArray());
        var reader = new PackageReader(stream);
        POIFSFileSystem fileSystem = null;
        try
        {
            // The first uint is the header length, which counts the two uints just read, hence the
            // skip of headerLength - 8 bytes.
            var headerLength = (int)reader.ReadUInt();
            reader.ReadUInt();
            var skip = headerLength - 8L;
            if (StreamExtensions3.DiscardBytes(stream, skip) < skip)
            {
                throw new IOException(StringTable.GetLabel(-535711729));
            }

            // The entry directory is read from block 0.
            stream.SetBlock(0);
            var count = (int)reader.ReadUInt();
            var entries = new PackageEntry[count];
            for (var i = 0; i < count; i++)
            {
                var packageEntry = new PackageEntry();
                entries[i] = packageEntry;
                packageEntry.startOffset = (int)reader.ReadUInt();
                packageEntry.size = (int)reader.ReadUInt();
                packageEntry.sectorId = reader.ReadUShort();
                int nameLength = reader.ReadUByte();
                packageEntry.kind = reader.ReadUByte();
                packageEntry.sequence = reader.ReadInt();
                packageEntry.entryName = ByteConverter.ReadUnicodeString(reader, nameLength);
                // A 16-bit field after each name is read and discarded.
                reader.ReadShort();
            }

            fileSystem = new POIFSFileSystem();
            foreach (var record in entries)
            {
                // Each entry is read from its start offset within its own sector id block, and
                // exactly size bytes are copied under its name.
                stream.SetPosition(record.startOffset);
                stream.SetBlock(record.sectorId);
                Stream content = new SubStream(stream, record.size);
                fileSystem.CreateDocument(content, record.entryName);
                content.Close();
            }
        }
        catch (Exception ex)
        {
            // On any failure the partly built file system is closed; IO and cryptographic errors
            // are rethrown as they are, and others are wrapped in IOException.
            StreamIO.CloseQuietly(fileSystem);
            if (ex is CryptographicException || ex is IOException)
            {
                throw;
            }

            throw new IOException(StringTable.GetLabel(-535710940), ex);
        }
        finally
        {
            // The reader and stream are closed in every case, but a returned file system stays
            // open for the caller.
            StreamIO.CloseQuietly(reader);
            StreamIO.CloseQuietly(stream);
        }

        return fileSystem;
    }

    public override long GetDataSize()
    {
        if (dataSize == -1L)
        {
            throw new InvalidOperationException(StringTable.GetLabel(-535711422));
        }

        return dataSize;
    }

    public override void SetKeySize(int size)
    {
        keySize = size;
    }

    /// <summary>
    /// One directory record, with fields filled in the order ExtractFileSystem reads them.
    /// </summary>
    private sealed class PackageEntry
    {
        internal int startOffset;
        internal int size;
        internal int sectorId;
        internal int kind;
        internal int sequence;
        internal string entryName;
    }
}
