/*
 * Reads and writes password-encrypted Open XML packages stored as a compound file with
 * EncryptionInfo and EncryptedPackage streams. CheckAndDecryptOpenXml detects the compound
 * signature, decrypts through DecryptOpenXml, and lets the caller's check judge the result.
 * Decryption hands version 4.4 info to OpenXmlAgileEncryption; otherwise it parses the binary
 * header and verifier into instance fields and derives an AES key from salt and password.
 * EncryptOpenXml writes a version 3.2 header, a verifier and size-prefixed ciphertext. Each public
 * call uses a new instance, because key derivation reads the salt and keySize fields.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GemBox.Cryptography;
using GemBox.CompoundFile;

namespace GemBox.OpenXml.Encryption;

// Based on documentation from
// http://www.microsoft.com/en-us/download/details.aspx?id=20421
// full protocol described in [MS-OFFCRYPTO].pdf.

internal sealed class OpenXmlEncryption
{
  /// <summary>
  /// Used by DecryptOpenXml whenever the caller passes a null or empty password.
  /// </summary>
  private const string StandardExcelPassword = "VelvetSweatshop";
  /// <summary>
  /// Compared against the first 8 bytes of a stream by CheckIfCompountFile.
  /// </summary>
  static readonly byte[] compountFileHeader = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
  /// <summary>
  /// These enum values are written and read as 32-bit integers in the encryption header.
  /// </summary>
  enum ProviderType { Any, RC4, AES = 24 }
  enum AlgHashId { Any, RC4 = 0x8000, SHA1 = 0x8004 }
  enum AlgId { ByFlags, RC4 = 0x6801, AES128 = 0x660E, AES192, AES256 }
  /// <summary>
  /// Defaults describe the AES-128 and SHA-1 setup that EncryptOpenXml writes; DecryptInternal
  /// overwrites them from the header it reads.
  /// </summary>
  EncryptionFlags encryptionFlags = EncryptionFlags.fCryptoAPI | EncryptionFlags.fAES;
  AlgId algId = AlgId.AES128;
  AlgHashId algHashId = AlgHashId.SHA1;
  int keySize = 128;
  ProviderType providerType = ProviderType.AES;
  int saltSize = 16;
  int verifierHashSize = 20;

  ushort versionMajor, versionMinor;
  uint sizeExtra;
  byte[] salt, encryptedVerifier, encryptedVerifierHash;
  byte[] encryptedPackage, encryptionInfo;

  private MemoryStream DecryptToStream(Stream stream, string password)
  {
    byte[] package = this.DecryptToArray(stream, password);

    if (package != null)
    {
      return new MemoryStream(package);
    }

    return null;
  }

  private byte[] DecryptToArray(Stream stream, string password)
  {
    using (var stgRoot = new Ole2CompoundFile())
    {
      if (!stgRoot.Load(stream, false))
        return null;

      return this.DecryptToArray(stgRoot, password);
    }
  }

  /// <summary>
  /// Scans only the root's direct children; a repeated name keeps the last match, and a missing
  /// stream leaves its field null, so DecryptInternal returns null.
  /// </summary>
  private byte[] DecryptToArray(Ole2CompoundFile stgRoot, string password)
  {
    foreach (var stgChild in stgRoot.Root)
    {
      var stream = stgChild as Ole2Stream;

      if (stgChild.Name.Equals("EncryptedPackage"))
      {
        this.encryptedPackage = stream.GetData();
      }
      else if (stgChild.Name.Equals("EncryptionInfo"))
      {
        this.encryptionInfo = stream.GetData();
      }
    }

    return this.DecryptInternal(password, this.encryptionInfo, this.encryptedPackage);
  }

  /// <summary>
  /// Appends zero bytes up to the next multiple of 16 and rewinds; length 1000 leaves remainder 8,
  /// so 8 bytes are added to reach 1008.
  /// </summary>
  private static MemoryStream PadArray(MemoryStream packageContents)
  {
    // Pad the array so the length is an even multiple of the current cypher block size
    int paddCount = (int)(packageContents.Length % 16);

    if (paddCount != 0)
    {
      int padding = 16 - paddCount;

      packageContents.Seek(0, SeekOrigin.End);
      packageContents.Write(new byte[padding], 0, padding);
      packageContents.Position = 0;
    }

    return packageContents;
  }

  /// <summary>
  /// Field order matches DecryptInternal's reads: flags, sizeExtra, algorithm ids, key size,
  /// provider type and two reserved words, then the provider name in UTF-16 with a terminating
  /// null.
  /// </summary>
  private byte[] GenerateEncryptionHeader()
  {
    using (var stream = new MemoryStream())
    {
      var writer = new BinaryWriter(stream);
      writer.Write((int)this.encryptionFlags);
      writer.Write((int)this.sizeExtra);
      writer.Write((int)this.algId);
      writer.Write((int)this.algHashId);
      writer.Write(this.keySize);
      writer.Write((int)this.providerType);
      writer.Write(new byte[]
      {
          /* Reserved1 */ 0xA0, 0xC7, 0xDC, 0x02,
          /* Reserved2 */ 0x00, 0x00, 0x00, 0x00
      });
      writer.Write(
          Encoding.Unicode.GetBytes("Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)\0")
      );
      stream.Flush();
      return stream.ToArray();
    }
  }

  /// <summary>
  /// Layout matches DecryptInternal's reads: salt length, salt, the 16-byte encrypted verifier,
  /// verifierHashSize, then the encrypted verifier hash.
  /// </summary>
  private byte[] GenerateEncryptionVerifier()
  {
    using (var stream = new MemoryStream())
    {
      var writer = new BinaryWriter(stream);
      writer.Write(this.salt.Length);
      writer.Write(this.salt);
      writer.Write(this.encryptedVerifier);
      writer.Write(this.verifierHashSize);
      writer.Write(this.encryptedVerifierHash);
      stream.Flush();
      return stream.ToArray();
    }
  }

  private byte[] GenerateEncryptionInfo(byte[] encryptionHeader, byte[] encryptionVerifier)
  {
    using (var stream = new MemoryStream())
    {
      var writer = new BinaryWriter(stream);
      writer.Write(this.versionMajor);
      writer.Write(this.versionMinor);
      writer.Write((int)this.encryptionFlags);
      writer.Write(encryptionHeader.Length);
      writer.Write(encryptionHeader);
      writer.Write(encryptionVerifier);
      stream.Flush();
      return stream.ToArray();
    }
  }

  /// <summary>
  /// The salt must be set before the key, because GeneratePasswordHashUsingSHA1 reads the salt
  /// field, and the key must exist before CreateVerifier.
  /// </summary>
  private void EncryptOpenXml(MemoryStream packageContents, string password, out byte[] eInfo, out byte[] ePackage)
  {
    this.versionMajor = 3;
    this.versionMinor = 2;

    // The salt starts as a hash of a random AES IV; verifierHashSize takes that hash's length
    // before the salt is cut to its first 16 bytes.
    using (var aes = Aes.Create())
      this.salt = GemBox.Cryptography.SHA.SHA1Hash(aes.IV);
    this.verifierHashSize = this.salt.Length;
    this.saltSize = 16;
    var saltTemp = new byte[saltSize];
    Array.Copy(this.salt, saltTemp, saltSize);
    this.salt = saltTemp;

    var key = this.GeneratePasswordHashUsingSHA1(password);
    this.CreateVerifier(key);

    // The unpadded length is recorded before padding, so the 8-byte prefix lets the reader drop
    // the padding again.
    int packageSize = (int)packageContents.Length;
    packageContents = PadArray(packageContents);

    var temp = new AES().AESEncrypt(packageContents.ToArray(), key);
    ePackage = new byte[temp.Length + 8];
    Array.Copy(BitConverter.GetBytes((long)packageSize), ePackage, 8);
    Array.Copy(temp, 0, ePackage, 8, temp.Length);

    var encryptionHeader = this.GenerateEncryptionHeader();
    var encryptionVerifier = this.GenerateEncryptionVerifier();
    eInfo = this.GenerateEncryptionInfo(encryptionHeader, encryptionVerifier);
  }

  /// <summary>
  /// Encrypts a random 16-byte value, then its SHA-1 hash zero-extended to 32 bytes, which is the
  /// hash length DecryptInternal reads for non-RC4 providers.
  /// </summary>
  private void CreateVerifier(byte[] key)
  {
    byte[] salt;

    using (var aes = Aes.Create())
      salt = aes.IV;

    var aes1 = new AES();

    this.encryptedVerifier = aes1.AESEncrypt(salt, key);

    var hash = GemBox.Cryptography.SHA.SHA1Hash(salt);
    var expandedHash = new byte[32];
    Array.Copy(hash, expandedHash, hash.Length);
    hash = expandedHash;

    this.encryptedVerifierHash = aes1.AESEncrypt(hash, key);
  }

  /// <summary>
  /// Hashes the salt with the password, re-hashes 50000 times together with the loop counter,
  /// hashes once more with 0, then keeps the first keySize / 8 bytes from DeriveKey, e.g. 16 for
  /// 128 bits.
  /// </summary>
  private byte[] GeneratePasswordHashUsingSHA1(string password)
  {
    var hash = GemBox.Cryptography.SHA.SHA1Hash(this.salt, password);

    for (int i = 0; i < 50000; i++)
    {
      hash = GemBox.Cryptography.SHA.SHA1Hash(i, hash);
    }

    hash = GemBox.Cryptography.SHA.SHA1Hash(hash, 0);

    var key = new GemBox.Cryptography.SHA().DeriveKey(hash);
    var temp = new byte[this.keySize / 8];
    Array.Copy(key, temp, temp.Length);

    return temp;
  }

  /// <summary>
  /// Returns null when either stream is missing; version 4.4 info goes whole to the agile
  /// decryptor.
  /// </summary>
  private byte[] DecryptInternal(string password, byte[] eInfo, byte[] ePackage)
  {
    if (eInfo == null || ePackage == null)
      return null;

    byte[] key;
    long cipherTextSize;

    using (var ms = new MemoryStream(eInfo))
    {
      var br = new BinaryReader(ms);
      this.versionMajor = br.ReadUInt16();
      this.versionMinor = br.ReadUInt16();
      this.encryptionFlags = (EncryptionFlags)br.ReadInt32();

      if (this.versionMajor == 4 && this.versionMinor == 4)
      {
        var agile = new OpenXmlAgileEncryption();
        return agile.DecryptAgileOnly(password, eInfo, ePackage);
      }

      // headerSize covers the eight 4-byte fields read next plus the provider name, so the
      // remainder after subtracting 32 is the name's length.
      int headerSize;
      headerSize = (int)br.ReadUInt32();
      headerSize = headerSize - 4;
      int encryption_flags = br.ReadInt32();
      sizeExtra = br.ReadUInt32();
      headerSize = headerSize - 4;
      algId = (AlgId)br.ReadInt32();
      headerSize = headerSize - 4;
      algHashId = (AlgHashId)br.ReadInt32();
      headerSize = headerSize - 4;
      keySize = br.ReadInt32();
      headerSize = headerSize - 4;
      providerType = (ProviderType)br.ReadInt32();
      headerSize = headerSize - 4;
      UInt32 reserved1 = br.ReadUInt32();
      headerSize = headerSize - 4;
      UInt32 reserved2 = br.ReadUInt32();
      headerSize = headerSize - 4;
      // Lengths are clamped to the bytes left in the info; a negative length goes on to ReadBytes,
      // which throws.
      var cspName = br.ReadBytes(headerSize < 0 ? headerSize : (int)Math.Min(headerSize, ms.Length - ms.Position));

      saltSize = br.ReadInt32();
      salt = br.ReadBytes(saltSize < 0 ? saltSize : (int)Math.Min(saltSize, ms.Length - ms.Position));
      encryptedVerifier = br.ReadBytes(16);
      verifierHashSize = br.ReadInt32();
      // RC4 providers store a 20-byte verifier hash and others 32 bytes, matching what
      // CreateVerifier writes.
      encryptedVerifierHash = br.ReadBytes(providerType == ProviderType.RC4 ? 20 : 32);
    }

    key = this.GeneratePasswordHashUsingSHA1(password);

    if (key == null)
      throw new InvalidOperationException("Invalid encryption key.");

    cipherTextSize = BitConverter.ToInt64(ePackage, 0);

    if (cipherTextSize < 0)
      throw new InvalidDataException("Invalid encrypted package size.");

    ePackage = new AES().AESDecrypt(ePackage, 8, ePackage.Length - 8, key);

    // Trims block padding; a declared size of 1000 with 1008 decrypted bytes returns the first
    // 1000.
    if (ePackage.Length > cipherTextSize)
    {
      byte[] temp = new byte[cipherTextSize];
      Array.Copy(ePackage, temp, temp.Length);
      return temp;
    }

    return ePackage;
  }

  /// <summary>
  /// A stream shorter than 8 bytes makes ReadByte return -1, so the check is false; the position is
  /// restored only when the stream can seek.
  /// </summary>
  internal static bool CheckIfCompountFile(Stream stream)
  {
    long initialPosition = stream.Position;

    try
    {
      for (int i = 0; i < 8; i++)
      {
        if (stream.ReadByte() != compountFileHeader[i])
        {
          return false;
        }
      }

      return true;
    }
    finally
    {
      if (stream.CanSeek)
        stream.Position = initialPosition;
    }
  }

  /// <summary>
  /// Returns the input stream when it is not a compound file or no package was extracted. Returns
  /// the decrypted stream when streamValidityCheck accepts it, and null on a compound file error
  /// without a password. A password given for an unencrypted stream, or a rejected result, throws.
  /// </summary>
  public static Stream CheckAndDecryptOpenXml(Stream stream, string password, Func<Stream, bool> streamValidityCheck)
  {
    try
    {
      var passwordEntered = !string.IsNullOrEmpty(password);

      if (!CheckIfCompountFile(stream))
      {
        if (passwordEntered)
          throw new NotEncryptedOpenXmlPackageException();

        return stream;
      }

      var initialPosition = stream.Position;
      var decryptedStream = DecryptOpenXml(stream, password);

      if (stream.CanSeek)
        stream.Position = initialPosition;

      if (decryptedStream == null)
        return stream;

      // Without a password, the standard password was tried, so a rejected result means the
      // package needs a real password.
      if (!streamValidityCheck(decryptedStream))
      {
        if (passwordEntered)
          throw new InvalidOpenXmlEncryptionPasswordException();
        else
          throw new EncryptedOpenXmlPackageException();
      }

      return decryptedStream;
    }
    catch (CompoundFileException)
    {
      if (string.IsNullOrEmpty(password))
        return null;
      else
        throw;
    }
  }

  public static MemoryStream DecryptOpenXml(Stream stream, string password) =>
      new OpenXmlEncryption().DecryptToStream(stream, !string.IsNullOrEmpty(password) ? password : OpenXmlEncryption.StandardExcelPassword);

  /// <summary>
  /// Stores the info and the package as the two named streams of a new compound file; all streams
  /// are cached before Save.
  /// </summary>
  public static void EncryptOpenXml(MemoryStream inputStream, Stream outputStream, string password)
  {
    var encryption = new OpenXmlEncryption();

    encryption.EncryptOpenXml(inputStream, password, out var eInfo, out var ePackage);

    using (var ole2CompoundFile = new Ole2CompoundFile())
    {
      ole2CompoundFile.Root.AddStream("EncryptionInfo", eInfo);
      ole2CompoundFile.Root.AddStream("EncryptedPackage", ePackage);

      ole2CompoundFile.Root.CacheAllStreams();
      ole2CompoundFile.Save(outputStream);
    }
  }
}
