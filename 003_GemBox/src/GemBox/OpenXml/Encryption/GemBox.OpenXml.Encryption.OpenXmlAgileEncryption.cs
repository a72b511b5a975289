/*
 * Decrypts a password-protected package described by an XML encryption-info block. It reads the
 * cipher and hash settings from the XML, derives keys from the password by repeated hashing, and
 * unwraps the package key. It then checks an HMAC over the encrypted bytes and decrypts the
 * package in 4096-byte segments. DecryptAgileOnly drives this path and stores block size, key
 * bits, chaining mode and spin count in instance fields. GenerateAgileEncryptionKey and
 * DecryptWithSymmetricKeyAlgorithm read those fields, so they fall back to the field defaults
 * unless DecryptAgileOnly has set them first. HashAppend and CorrectHashSize are the static
 * hashing and resizing steps every derivation uses.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace GemBox.OpenXml.Encryption;

internal sealed class OpenXmlAgileEncryption
{
  /// <summary>
  /// Plaintext bytes per segment; each segment gets its own IV derived from its index.
  /// </summary>
  private const int segmentSize = 4096;
  /// <summary>
  /// Upper bound on spinCount, so a crafted header cannot force an almost endless hashing loop.
  /// </summary>
  private const int maxSpinCount = 10000000;

  /// <summary>
  /// Returns the decrypted package trimmed to its declared size. It throws InvalidDataException for
  /// a spin count out of range or an HMAC mismatch. Missing XML nodes or attributes surface as
  /// exceptions from the XML and Convert calls.
  /// </summary>
  public byte[] DecryptAgileOnly(string password, byte[] eInfo, byte[] ePackage)
  {
    string encryptedKeyValue = "";
    string hashAlgorithm = "SHA1";
    string saltValue = "";
    string encryptedVerifierHashValue = "";
    string encryptedVerifierHashInput = "";

    XmlDocument xmlDocument = new XmlDocument();

    using (MemoryStream stream = new MemoryStream(eInfo))
    {
      // The first eight bytes (two 16-bit values and one 32-bit value) are read and dropped,
      // leaving the stream positioned at the XML.
      BinaryReader binaryReader = new BinaryReader(stream);
      binaryReader.ReadUInt16();
      binaryReader.ReadUInt16();
      binaryReader.ReadUInt32();
      xmlDocument.Load(stream);
    }

    XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
    namespaceManager.AddNamespace("x", "http://schemas.microsoft.com/office/2006/encryption");

    // keyData holds the salt, block size and hash used for the package segments and the integrity
    // IVs, separate from the password-key settings.
    XmlNode xmlNode = xmlDocument.SelectSingleNode("x:encryption/x:keyData", namespaceManager);
    int kdBlockSize = ConvertToInt(xmlNode.Attributes["blockSize"]);
    int hashSize = ConvertToInt(xmlNode.Attributes["hashSize"]);
    string kdHashAlgorithm = xmlNode.Attributes["hashAlgorithm"].Value;
    string kdSaltValue = xmlNode.Attributes["saltValue"].Value;
    xmlNode = xmlDocument.SelectSingleNode("x:encryption/x:dataIntegrity", namespaceManager);
    string encryptedHmacKey = xmlNode.Attributes["encryptedHmacKey"].Value;
    string encryptedHmacValue = xmlNode.Attributes["encryptedHmacValue"].Value;
    xmlNode = xmlDocument.SelectSingleNode("x:encryption/x:keyEncryptors/x:keyEncryptor", namespaceManager);

    // Each child overwrites the same fields, so when several children exist, the last one's
    // settings are the ones used.
    if (xmlNode.HasChildNodes)
    {
      foreach (XmlNode xmlChildNode in xmlNode.ChildNodes)
      {
        spinCount = ConvertToInt(xmlChildNode.Attributes["spinCount"]);
        blockSize = ConvertToInt(xmlChildNode.Attributes["blockSize"]);
        keyBits = ConvertToInt(xmlChildNode.Attributes["keyBits"]);
        cipherChaining = xmlChildNode.Attributes["cipherChaining"].Value;
        hashAlgorithm = xmlChildNode.Attributes["hashAlgorithm"].Value;
        saltValue = xmlChildNode.Attributes["saltValue"].Value;
        encryptedVerifierHashInput = xmlChildNode.Attributes["encryptedVerifierHashInput"].Value;
        encryptedVerifierHashValue = xmlChildNode.Attributes["encryptedVerifierHashValue"].Value;
        encryptedKeyValue = xmlChildNode.Attributes["encryptedKeyValue"].Value;
      }
    }

    // Checked before any hashing, because GenerateAgileEncryptionKey loops spinCount times for
    // each of the three keys below.
    if (spinCount < 0 || spinCount > maxSpinCount)
      throw new InvalidDataException("Invalid spin count in encryption info.");

    using (HashAlgorithm hashAlg = HashAlgorithm.Create(hashAlgorithm))
    {
      byte[] saltBytes = Convert.FromBase64String(saltValue);
      int decryptedByteCount = 0;
      // The first eight bytes of the package hold its plaintext length, read with BitConverter;
      // the ciphertext starts at offset 8.
      ulong declaredPackageSize = BitConverter.ToUInt64(ePackage, 0);
      // For example, a declared size of 10000 with a 10008-byte package gives 10000. The Math.Min
      // stops a larger declared size from reading past the buffer.
      int cipherTextSize = (int)Math.Min(declaredPackageSize, (ulong)ePackage.Length);
      byte[] keyDataSaltBytes = Convert.FromBase64String(kdSaltValue);
      byte[] encryptedVerifierHashInputBytes = Convert.FromBase64String(encryptedVerifierHashInput);

      // All three password keys share the salt and spin count and differ only in the block key.
      // keyBits >> 3 turns bits into bytes, so 128 bits gives a 16-byte key.
      byte[] key = GenerateAgileEncryptionKey(
          hashAlg,
          saltBytes,
          Encoding.Unicode.GetBytes(password),
          encryptedVerifierHashInputBlockKey, keyBits >> 3);

      byte[] decryptedVerifierHashInput = DecryptWithSymmetricKeyAlgorithm(key, saltBytes, encryptedVerifierHashInputBytes, out decryptedByteCount);
      var computedVerifierHashInput = hashAlg.ComputeHash(decryptedVerifierHashInput);

      byte[] encryptedVerifierHashFinalValueBytes = Convert.FromBase64String(encryptedVerifierHashValue);

      byte[] key2 = GenerateAgileEncryptionKey(
          hashAlg,
          saltBytes,
          Encoding.Unicode.GetBytes(password),
          encryptedVerifierHashValueBlockKey, keyBits >> 3);

      byte[] decryptedVerifierHashFinalValue = DecryptWithSymmetricKeyAlgorithm(key2, saltBytes, encryptedVerifierHashFinalValueBytes, out decryptedByteCount);

      byte[] key3 = GenerateAgileEncryptionKey(
          hashAlg, saltBytes,
          Encoding.Unicode.GetBytes(password),
          encryptedKeyValueBlockKey, keyBits >> 3);

      // Decrypting the wrapped key gives the package key, which decrypts both the HMAC fields and
      // every segment.
      byte[] decryptedKeyValue = DecryptWithSymmetricKeyAlgorithm(key3, saltBytes, Convert.FromBase64String(encryptedKeyValue), out decryptedByteCount);
      byte[] hmacKey = Convert.FromBase64String(encryptedHmacKey);
      byte[] decryptedHmacValue = Convert.FromBase64String(encryptedHmacValue);
      // The IV here is a hash of the keyData salt and a block key, truncated or zero-padded to the
      // keyData block size.
      byte[] temp = HashAppend(hashAlg, keyDataSaltBytes, encryptedDataIntegritySaltBlockKey);
      byte[] kdBlockBuf = CorrectHashSize(temp, kdBlockSize, 0);
      byte[] hmacKeyDecrypt = DecryptWithSymmetricKeyAlgorithm(decryptedKeyValue, kdBlockBuf, hmacKey, out decryptedByteCount);

      byte[] hmacCalculated;
      // The keyed hash is chosen by name, so a keyData hash of "SHA512" selects "HMACSHA512".
      using (KeyedHashAlgorithm macAlgorithm = KeyedHashAlgorithm.Create("HMAC" + kdHashAlgorithm))
      {
        macAlgorithm.Key = CorrectHashSize(hmacKeyDecrypt, hashSize, 0);
        // The HMAC covers the whole encrypted buffer, including its eight-byte size prefix.
        hmacCalculated = macAlgorithm.ComputeHash(ePackage);
      }

      temp = HashAppend(hashAlg, keyDataSaltBytes, encryptedDataIntegrityHmacValueBlocKkey);
      byte[] hmacBlockBuf = CorrectHashSize(temp, kdBlockSize, 0);
      byte[] hmacExpected = DecryptWithSymmetricKeyAlgorithm(decryptedKeyValue, hmacBlockBuf, decryptedHmacValue, out decryptedByteCount);
      // Both sides are cut to hashSize, because zero padding from the block cipher can leave
      // trailing bytes on the decrypted value.
      if (!hmacCalculated.SequenceEqual(CorrectHashSize(hmacExpected, hashSize, 0)))
        throw new InvalidDataException("Invalid data integrity code in encrypted data.");

      // Now that we've got the dataSpace key, go ahead and decrypt the package.
      byte[] decryptedPackage = new byte[ePackage.Length];

      using (HashAlgorithm hashAlgorithm1 = HashAlgorithm.Create(kdHashAlgorithm))
      {
        // For a 10008-byte package, chunks 0, 1 and 2 read from offsets 8, 4104 and 8200. They
        // write to 0, 4096 and 8192, and the last one takes the remaining 1808 bytes.
        for (int chunk = 0; (chunk * segmentSize) < ePackage.Length; chunk++)
        {
          if (chunk == 0)
            DecryptProcess(ePackage, decryptedPackage, 8, chunk * segmentSize, hashAlgorithm1, keyDataSaltBytes, kdBlockSize, decryptedKeyValue, chunk);
          else
            DecryptProcess(ePackage, decryptedPackage, chunk * segmentSize + 8, chunk * segmentSize, hashAlgorithm1, keyDataSaltBytes, kdBlockSize, decryptedKeyValue, chunk);
        }
      }

      // Copying only cipherTextSize bytes drops the zero-filled tail left over from block padding
      // and from the eight-byte offset.
      byte[] finalStream = new byte[cipherTextSize];

      Buffer.BlockCopy(decryptedPackage, 0, finalStream, 0, cipherTextSize);

      return finalStream;
    }
  }

  private static int ConvertToInt(XmlAttribute xmlAttribute) =>
      Convert.ToInt32(xmlAttribute.Value, System.Globalization.CultureInfo.InvariantCulture);

  /// <summary>
  /// Decrypts one segment of src into dst. dst must have room for segmentSizeDecrypt bytes at
  /// dstOffset.
  /// </summary>
  public void DecryptProcess(byte[] src, byte[] dst, int srcOffset, int dstOffset, HashAlgorithm hashAlg, byte[] keyDataSaltBytes, int kdBlockSize, byte[] decryptedKeyValue, int chunk)
  {
    int decryptedByteCount;
    // The segment IV hashes the salt with the chunk index as four bytes, then is resized to the
    // block size with 0x36 padding.
    byte[] segmentIv = HashAppend(hashAlg, keyDataSaltBytes, BitConverter.GetBytes(chunk));
    segmentIv = CorrectHashSize(segmentIv, kdBlockSize, 0x36);

    int segmentSizeDecrypt;

    // Every segment but the last is a full 4096 bytes; the last takes whatever remains in src.
    if ((src.Length - srcOffset) < segmentSize)
      segmentSizeDecrypt = src.Length - srcOffset;
    else
      segmentSizeDecrypt = segmentSize;

    byte[] encryptedSegment = new byte[segmentSizeDecrypt];
    Buffer.BlockCopy(src, srcOffset, encryptedSegment, 0, segmentSizeDecrypt);

    byte[] decryptedSegment = DecryptWithSymmetricKeyAlgorithm(decryptedKeyValue, segmentIv, encryptedSegment, out decryptedByteCount);

    Buffer.BlockCopy(decryptedSegment, 0, dst, dstOffset, segmentSizeDecrypt);
  }

  /// <summary>
  /// The hashSize parameter is the wanted key length in bytes, not a hash length.
  /// </summary>
  public byte[] GenerateAgileEncryptionKey(HashAlgorithm hashAlg, byte[] salt, byte[] password, byte[] blockKey, int hashSize)
  {
    byte[] temp = HashAppend(hashAlg, salt, password);

    for (int i = 0; i < spinCount; i++)
    {
      // Each round hashes the round counter (four bytes from BitConverter) in front of the
      // previous result, so the cost grows linearly with spinCount.
      temp = HashAppend(hashAlg, BitConverter.GetBytes(i), temp);
    }

    temp = HashAppend(hashAlg, temp, blockKey);
    temp = CorrectHashSize(temp, hashSize, 0x36);

    return temp;
  }

  /// <summary>
  /// Fits a buffer to exactly size bytes. A 20-byte hash with size 16 keeps its first 16 bytes;
  /// with size 32, 12 padding bytes are appended. An equal-length buffer is returned as the same
  /// array.
  /// </summary>
  public static byte[] CorrectHashSize(byte[] hashBuf, int size, byte padding)
  {
    if (hashBuf.Length < size)
    {
      byte[] paddingBytes = new byte[size - hashBuf.Length];

      for (int i = 0; i < (size - hashBuf.Length); i++)
      {
        paddingBytes[i] = padding;
      }

      byte[] tempBytes = new byte[hashBuf.Length + paddingBytes.Length];

      Buffer.BlockCopy(hashBuf, 0, tempBytes, 0, hashBuf.Length);
      Buffer.BlockCopy(paddingBytes, 0, tempBytes, hashBuf.Length, paddingBytes.Length);

      return tempBytes;
    }

    else if (hashBuf.Length > size)
    {
      byte[] tempBytes = new byte[size];
      Array.Copy(hashBuf, tempBytes, size);
      return tempBytes;
    }

    return hashBuf;
  }

  /// <summary>
  /// Hashes the concatenation hashBuf followed by block; the order matters, since the spin loop and
  /// the final block-key step put different inputs first.
  /// </summary>
  public static byte[] HashAppend(HashAlgorithm alg, byte[] hashBuf, byte[] block)
  {
    byte[] tempBytes = new byte[hashBuf.Length + block.Length];

    Buffer.BlockCopy(hashBuf, 0, tempBytes, 0, hashBuf.Length);
    Buffer.BlockCopy(block, 0, tempBytes, hashBuf.Length, block.Length);

    return alg.ComputeHash(tempBytes);
  }

  /// <summary>
  /// Decrypts with AES using the blockSize, keyBits and cipherChaining fields. The output buffer is
  /// the same length as the input.
  /// </summary>
  public byte[] DecryptWithSymmetricKeyAlgorithm(byte[] keyBytes, byte[] ivBytes, byte[] sourceBytes, out int decryptedByteCount)
  {
    byte[] decryptedBytes;
    ICryptoTransform decryptTransform;

    using (var cryptoProvider = Aes.Create())
    {
      // blockSize is kept in bytes, so 16 becomes 128 bits here.
      cryptoProvider.BlockSize = blockSize << 3;
      cryptoProvider.KeySize = keyBits;

      cryptoProvider.Padding = PaddingMode.Zeros;

      // Only "ChainingModeCFB" selects CFB; any other value, including unknown ones, falls back to
      // CBC.
      switch (cipherChaining)
      {
        case "ChainingModeCFB":
          cryptoProvider.Mode = CipherMode.CFB;
          break;
        case "ChainingModeCBC":
        default:
          cryptoProvider.Mode = CipherMode.CBC;
          break;
      }

      cryptoProvider.Padding = PaddingMode.Zeros;
      decryptTransform = cryptoProvider.CreateDecryptor(keyBytes, ivBytes);
    }

    using (MemoryStream memoryStream = new MemoryStream(sourceBytes, 0, sourceBytes.Length))
    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptTransform, CryptoStreamMode.Read))
    {
      decryptedBytes = new byte[sourceBytes.Length];
      int totalRead = 0;
      int read;
      // Read is called repeatedly because one call may return fewer bytes than asked. The loop
      // stops when the buffer is full or the stream ends.
      while (totalRead < decryptedBytes.Length && (read = cryptoStream.Read(decryptedBytes, totalRead, decryptedBytes.Length - totalRead)) > 0)
        totalRead += read;
    }

    // This reports the buffer length, not totalRead, so it does not reflect a short read.
    decryptedByteCount = decryptedBytes.Length;

    return decryptedBytes;
  }

  /// <summary>
  /// Defaults used until DecryptAgileOnly overwrites them from the keyEncryptor attributes;
  /// blockSize is in bytes and keyBits in bits.
  /// </summary>
  private int blockSize = 16;
  private int keyBits = 128;
  private string cipherChaining = "ChainingModeCBC";
  private int spinCount = 50000;

  /// <summary>
  /// Fixed eight-byte block keys. Each one is appended in HashAppend to tell apart the keys and IVs
  /// derived from the same salt.
  /// </summary>
  private static readonly byte[] encryptedVerifierHashInputBlockKey = new byte[] { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
  private static readonly byte[] encryptedVerifierHashValueBlockKey = new byte[] { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e };
  private static readonly byte[] encryptedKeyValueBlockKey = new byte[] { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 };
  private static readonly byte[] encryptedDataIntegritySaltBlockKey = new byte[] { 0x5f, 0xb2, 0xad, 0x01, 0x0c, 0xb9, 0xe1, 0xf6 };
  private static readonly byte[] encryptedDataIntegrityHmacValueBlocKkey = new byte[] { 0xa0, 0x67, 0x7f, 0x02, 0xb2, 0x2c, 0x84, 0x33 };
}
