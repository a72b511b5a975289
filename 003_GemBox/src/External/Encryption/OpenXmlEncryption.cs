/*
 * Reads and writes password-protected packages stored as two streams in an OLE2 compound file. It
 * uses the standard scheme, with AES-128 in ECB mode and a key built by SHA.SHA1Hash, and hands
 * version 4.4 info off to OpenXmlAgileEncryption. To read, DecryptOpenXml loads the compound file,
 * picks out the two streams, parses the binary info and decrypts the package. To write,
 * EncryptOpenXml encrypts, serializes the info and saves both streams. The fields are shared state
 * that Encrypt and Decrypt fill and GenerateKey and the Create methods read, and both static entry
 * points create a new instance per call.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using External.CompoundFile;

namespace External.Encryption
{
    internal sealed class OpenXmlEncryption
    {
        private enum HashAlgorithmId
        {
            Sha1 = 0x8004
        }

        private enum AlgorithmId
        {
            Aes128 = 0x660E
        }

        private enum ProviderType
        {
            RsaFull = 1,
            RsaAes = 24
        }

        /// <summary>
        /// The defaults describe the scheme Encrypt writes, and Decrypt overwrites them from the
        /// file's header.
        /// </summary>
        private ushort _versionMajor;
        private ushort _versionMinor;
        private uint _sizeExtra;
        private byte[] _salt;
        private byte[] _encryptedVerifier;
        private byte[] _encryptedVerifierHash;
        private byte[] _encryptedPackage;
        private byte[] _encryptionInfo;
        private EncryptionFlags _flags = EncryptionFlags.fCryptoAPI | EncryptionFlags.fAES;
        private AlgorithmId _algorithmId = AlgorithmId.Aes128;
        private HashAlgorithmId _hashAlgorithmId = HashAlgorithmId.Sha1;
        private int _keySize = 128;
        private ProviderType _providerType = ProviderType.RsaAes;
        private int _saltSize = 16;
        private int _verifierHashSize = 20;

        public OpenXmlEncryption()
        {
        }

        private MemoryStream DecryptToStream(Stream stream, string password)
        {
            return new MemoryStream(Decrypt(stream, password));
        }

        private byte[] Decrypt(Stream stream, string password)
        {
            using (Ole2CompoundFile compoundFile = new Ole2CompoundFile())
            {
                compoundFile.Load(stream, false);
                return Decrypt(compoundFile, password);
            }
        }

        private byte[] Decrypt(Ole2CompoundFile compoundFile, string password)
        {
            // Only entries whose names match the two names from Class15.smethod_0 are kept. If
            // either entry is absent, its field stays null when passed on.
            foreach (Ole2DirectoryEntry entry in compoundFile.Root)
            {
                Ole2Stream entryStream = entry as Ole2Stream;
                if (entry.Name.Equals(Class15.smethod_0(-1943182717)))
                {
                    _encryptedPackage = entryStream.GetData();
                }
                else if (entry.Name.Equals(Class15.smethod_0(-1943182678)))
                {
                    _encryptionInfo = entryStream.GetData();
                }
            }

            return Decrypt(password, _encryptionInfo, _encryptedPackage);
        }

        /// <summary>
        /// Appends zero bytes until the length is a multiple of 16, as AESEncrypt needs with no
        /// padding, and rewinds only when it wrote. A 37-byte stream has remainder 5 and gains 11
        /// bytes to reach 48. The same stream is changed and returned.
        /// </summary>
        private static MemoryStream PadToBlockSize(MemoryStream stream)
        {
            int remainder = (int)stream.Length % 16;
            if (remainder != 0)
            {
                int paddingLength = 16 - remainder;
                stream.Seek(0, SeekOrigin.End);
                stream.Write(new byte[paddingLength], 0, paddingLength);
                stream.Position = 0;
            }

            return stream;
        }

        /// <summary>
        /// Writes 32-bit little-endian fields in the order Decrypt reads them back: flags,
        /// _sizeExtra, algorithm, hash algorithm, key size and provider. Next come eight fixed
        /// bytes, which Decrypt consumes as two UInt32 values, and then a Unicode string, which
        /// Decrypt skips as the rest of headerSize.
        /// </summary>
        private byte[] CreateEncryptionHeader()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write((int)_flags);
                writer.Write((int)_sizeExtra);
                writer.Write((int)_algorithmId);
                writer.Write((int)_hashAlgorithmId);
                writer.Write(_keySize);
                writer.Write((int)_providerType);
                writer.Write(new byte[] { 0xA0, 0xC7, 0xDC, 0x02, 0x00, 0x00, 0x00, 0x00 });
                writer.Write(Encoding.Unicode.GetBytes(Class15.smethod_0(-1943182665)));
                stream.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Lays out salt size, salt, the 16-byte encrypted verifier, hash size and the 32-byte
        /// encrypted hash, in the order Decrypt reads them. CreateVerifier must run first to fill
        /// the encrypted fields.
        /// </summary>
        private byte[] CreateEncryptionVerifier()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(_salt.Length);
                writer.Write(_salt);
                writer.Write(_encryptedVerifier);
                writer.Write(_verifierHashSize);
                writer.Write(_encryptedVerifierHash);
                stream.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Prefixes the header with version, flags and header length; Decrypt uses that length to
        /// find where the verifier starts.
        /// </summary>
        private byte[] CreateEncryptionInfo(byte[] header, byte[] verifier)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(_versionMajor);
                writer.Write(_versionMinor);
                writer.Write((int)_flags);
                writer.Write(header.Length);
                writer.Write(header);
                writer.Write(verifier);
                stream.Flush();
                return stream.ToArray();
            }
        }

        private void Encrypt(MemoryStream data, string password, out byte[] encryptionInfo, out byte[] encryptedPackage)
        {
            // Version 3.2 selects the standard layout, since Decrypt diverts only 4.4 to the agile
            // path.
            _versionMajor = 3;
            _versionMinor = 2;

            byte[] randomHash;
            // A fresh RijndaelManaged supplies a random IV, and its hash provides the salt. Only
            // its first 16 bytes are taken, so the hash must be at least 16 bytes long.
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                randomHash = SHA.SHA1Hash(rijndael.IV);
            }

            _verifierHashSize = randomHash.Length;
            _saltSize = 16;
            _salt = new byte[_saltSize];
            Array.Copy(randomHash, _salt, _saltSize);

            // GenerateKey reads _salt, so the salt must be set before this call. CreateVerifier
            // must also run before CreateEncryptionVerifier reads its results.
            byte[] key = GenerateKey(password);
            CreateVerifier(key);

            // The length is captured before padding, so the prefix records the real size, which
            // Decrypt uses to cut the padding off again.
            int dataLength = (int)data.Length;
            data = PadToBlockSize(data);
            byte[] encrypted = new AES().AESEncrypt(data.ToArray(), key);

            // The package is an eight-byte length followed by the ciphertext, so a 37-byte input
            // gives 8 + 48 = 56 bytes.
            encryptedPackage = new byte[encrypted.Length + 8];
            Array.Copy(BitConverter.GetBytes((long)dataLength), encryptedPackage, 8);
            Array.Copy(encrypted, 0, encryptedPackage, 8, encrypted.Length);

            byte[] header = CreateEncryptionHeader();
            byte[] verifier = CreateEncryptionVerifier();
            encryptionInfo = CreateEncryptionInfo(header, verifier);
        }

        /// <summary>
        /// Encrypts a random 16-byte verifier and its hash with the derived key. The hash is
        /// zero-padded into 32 bytes so that it fills two whole AES blocks, matching the 32 bytes
        /// Decrypt reads for a non-RsaFull provider.
        /// </summary>
        private void CreateVerifier(byte[] key)
        {
            byte[] verifier;
            using (RijndaelManaged rijndael = new RijndaelManaged())
            {
                verifier = rijndael.IV;
            }

            AES cipher = new AES();
            _encryptedVerifier = cipher.AESEncrypt(verifier, key);

            byte[] verifierHash = SHA.SHA1Hash(verifier);
            byte[] paddedHash = new byte[32];
            Array.Copy(verifierHash, paddedHash, verifierHash.Length);
            verifierHash = paddedHash;
            _encryptedVerifierHash = cipher.AESEncrypt(verifierHash, key);
        }

        /// <summary>
        /// Hashes salt and password with SHA.SHA1Hash, rehashes 50000 times with the counter i, and
        /// hashes once more with 0. It passes that result to SHA.DeriveKey and keeps the first
        /// _keySize/8 bytes, 16 for the default 128 bits. In Decrypt, _keySize comes from the file
        /// header, and Array.Copy throws if it asks for more bytes than the derived key holds.
        /// </summary>
        private byte[] GenerateKey(string password)
        {
            byte[] hash = SHA.SHA1Hash(_salt, password);
            for (int i = 0; i < 50000; i++)
            {
                hash = SHA.SHA1Hash(i, hash);
            }

            hash = SHA.SHA1Hash(hash, 0);
            byte[] derivedKey = new SHA().DeriveKey(hash);

            byte[] key = new byte[_keySize / 8];
            Array.Copy(derivedKey, key, key.Length);
            return key;
        }

        /// <summary>
        /// Parses the binary info, derives the key from the password and decrypts the package that
        /// follows its eight-byte length prefix.
        /// </summary>
        private byte[] Decrypt(string password, byte[] encryptionInfo, byte[] encryptedPackage)
        {
            using (MemoryStream stream = new MemoryStream(encryptionInfo))
            {
                BinaryReader reader = new BinaryReader(stream);
                _versionMajor = reader.ReadUInt16();
                _versionMinor = reader.ReadUInt16();
                _flags = (EncryptionFlags)reader.ReadUInt32();

                // The agile decoder receives the whole info array, since it skips the eight-byte
                // prefix itself.
                if (_versionMajor == 4 && _versionMinor == 4)
                {
                    return new OpenXmlAgileEncryption().DecryptAgileOnly(password, encryptionInfo, encryptedPackage);
                }

                uint headerSize = reader.ReadUInt32();

                // Flags are repeated at the start of the header.
                reader.ReadInt32();
                // headerSize counts the header bytes still unread, and each of the eight 32-bit
                // fields read here subtracts 4. Below 32, the unsigned value wraps to a large
                // number, which the bound check then rejects.
                headerSize -= 4;
                _sizeExtra = reader.ReadUInt32();
                headerSize -= 4;
                _algorithmId = (AlgorithmId)reader.ReadUInt32();
                headerSize -= 4;
                _hashAlgorithmId = (HashAlgorithmId)reader.ReadUInt32();
                headerSize -= 4;
                _keySize = reader.ReadInt32();
                headerSize -= 4;
                _providerType = (ProviderType)reader.ReadUInt32();
                headerSize -= 4;
                reader.ReadUInt32();
                headerSize -= 4;
                reader.ReadUInt32();
                headerSize -= 4;
                if (headerSize > stream.Length - stream.Position)
                {
                    throw new InvalidDataException("Invalid header size in encryption info.");
                }

                // Skips the remaining header bytes, which CreateEncryptionHeader fills with the
                // Unicode string.
                reader.ReadBytes((int)headerSize);

                _saltSize = reader.ReadInt32();
                if (_saltSize < 0 || _saltSize > stream.Length - stream.Position)
                {
                    throw new InvalidDataException("Invalid salt size in encryption info.");
                }
                _salt = reader.ReadBytes(_saltSize);
                _encryptedVerifier = reader.ReadBytes(16);
                _verifierHashSize = reader.ReadInt32();
                // An RsaFull provider stores a 20-byte encrypted hash and any other provider 32,
                // the size CreateVerifier writes.
                _encryptedVerifierHash = reader.ReadBytes(_providerType == ProviderType.RsaFull ? 20 : 32);
            }

            byte[] key = GenerateKey(password);
            if (key == null)
            {
                throw new InvalidOperationException(Class15.smethod_0(-1943183092));
            }

            // AESDecrypt returns as many bytes as it reads, block padding included, so the result
            // is cut back to the length stored in the prefix.
            long dataLength = BitConverter.ToInt64(encryptedPackage, 0);
            encryptedPackage = new AES().AESDecrypt(encryptedPackage, 8, encryptedPackage.Length - 8, key);

            if (encryptedPackage.Length > dataLength)
            {
                byte[] result = new byte[dataLength];
                Array.Copy(encryptedPackage, result, result.Length);
                return result;
            }

            return encryptedPackage;
        }

        /// <summary>
        /// Returns a new MemoryStream over the decrypted bytes, positioned at zero.
        /// </summary>
        public static Stream DecryptOpenXml(Stream stream, string password)
        {
            OpenXmlEncryption encryption = new OpenXmlEncryption();
            return encryption.DecryptToStream(stream, password);
        }

        public static void EncryptOpenXml(MemoryStream data, Stream output, string password)
        {
            byte[] encryptionInfo;
            byte[] encryptedPackage;
            new OpenXmlEncryption().Encrypt(data, password, out encryptionInfo, out encryptedPackage);

            using (Ole2CompoundFile compoundFile = new Ole2CompoundFile())
            {
                // The stream names are the same two that Decrypt looks up when reading.
                compoundFile.Root.AddStream(Class15.smethod_0(-1943182678), encryptionInfo);
                compoundFile.Root.AddStream(Class15.smethod_0(-1943182717), encryptedPackage);
                compoundFile.Root.CacheAllStreams();
                compoundFile.Save(output);
            }
        }

        /// <summary>
        /// Treats any stream that loads as a compound file as encrypted and returns false only on
        /// CompoundFileException. Afterwards the stream is rewound, so the caller can read it from
        /// the start.
        /// </summary>
        public static bool CheckIfEncrypted(Stream stream)
        {
            bool isEncrypted = true;
            using (Ole2CompoundFile compoundFile = new Ole2CompoundFile())
            {
                try
                {
                    compoundFile.Load(stream, false);
                }
                catch (CompoundFileException)
                {
                    isEncrypted = false;
                }
            }

            stream.Position = 0;
            return isEncrypted;
        }
    }
}
