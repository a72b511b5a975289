/*
 * Reads and writes password-protected packages stored in a compound container. OpenEncrypted
 * checks an eight-byte signature. DecryptToMemory then opens the container and pulls out two named
 * streams. Decrypt parses the info stream into instance fields, and either hands version 4.4 to
 * AgileDecryptor or derives a key and decrypts the package with AesCipher. EncryptToStream runs
 * the reverse path through Encrypt and stores both streams under the same names. Parsing and
 * building share instance fields, so each static entry point works on a fresh OfficeEncryption.
 * DocumentExtensions3 is a separate pair of canvas helpers.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal static class DocumentExtensions3
{
	/// <summary>
	/// Both overloads wrap the style ShapeHelper gives for the canvas in a DrawStyle and pass it to
	/// WithFilter; the second overload also forwards the context.
	/// </summary>
	public static Canvas2 ApplyFilter(this Canvas2 canvas)
	{
		return canvas.WithFilter(new DrawStyle(ShapeHelper.GetStyle(canvas)));
	}

	public static Canvas2 ApplyFilter(this Canvas2 canvas, Context context)
	{
		return canvas.WithFilter(new DrawStyle(ShapeHelper.GetStyle(canvas)), context);
	}
}

internal sealed class OfficeEncryption
{
	/// <summary>
	/// These values are written raw by BuildHeader and read back by casts in Decrypt, so any stored
	/// number round-trips, whether or not it is listed here.
	/// </summary>
	private enum HashAlgorithm2 : int
	{
		Any = 0,
		RC4 = 0x8000,
		SHA1 = 0x8004
	}

	private enum CipherAlgorithm : int
	{
		ByFlags = 0,
		RC4 = 0x6801,
		AES128 = 0x660E,
		AES192 = 0x660F,
		AES256 = 0x6610,
	}

	private enum ProviderType : int
	{
		Any = 0,
		RC4 = 1,
		AES = 0x18,
	}

	private static readonly byte[] CompoundFileSignature = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

	private ushort versionMajor;
	private ushort versionMinor;
	private uint sizeExtra;

	private byte[] salt;
	private byte[] encryptedVerifier;
	private byte[] encryptedVerifierHash;

	private byte[] encryptedPackage;
	private byte[] encryptionInfo;

	/// <summary>
	/// Encrypt never reassigns the flags, cipher, hash, key size or provider fields, so these
	/// initial values are what it writes. Decrypt overwrites all of them from the parsed header.
	/// </summary>
	private EncryptionFlags flags = EncryptionFlags.CryptoApi | EncryptionFlags.Aes;
	private CipherAlgorithm cipherAlgorithm = CipherAlgorithm.AES128;
	private HashAlgorithm2 hashAlgorithm = HashAlgorithm2.SHA1;
	private int keySize = 128;
	private ProviderType providerType = ProviderType.AES;
	private int saltSize = 16;
	private int verifierHashSize = 20;

	private MemoryStream DecryptStream(Stream stream, string password)
	{
		byte[] content = this.ReadPackage(stream, password);
		if (content != null)
			return new MemoryStream(content);
		return null;
	}

	private byte[] ReadPackage(Stream stream, string password)
	{
		using (var reader = new BinaryDocumentReader())
		{
			return reader.TryOpen(stream, false) ? this.ReadPackage(reader, password) : null;
		}
	}

	/// <summary>
	/// Keeps the bytes of the two named streams. If either stream is absent, its field stays null
	/// and Decrypt returns null.
	/// </summary>
	private byte[] ReadPackage(BinaryDocumentReader reader, string password)
	{
		foreach (StorageItem2 item in reader.GetIssues())
		{
			var content = item as DeferredContent;
			if (item.GetName() == ResourceStrings.GetString(-1865079364))
			{
				this.encryptedPackage = content.GetContent();
			}
			else if (item.GetName() == ResourceStrings.GetString(-1865079403))
			{
				this.encryptionInfo = content.GetContent();
			}
		}
		return this.Decrypt(password, this.encryptionInfo, this.encryptedPackage);
	}

	/// <summary>
	/// Zero-pads to a multiple of 16 bytes. A 100-byte stream has remainder 4, so 12 zeros are
	/// appended and the length becomes 112. Position is reset to 0 only when padding was added.
	/// </summary>
	private static MemoryStream PadToBlockSize(MemoryStream stream)
	{
		int remainder = (int)stream.Length % 16;
		if (remainder != 0)
		{
			int padding = 16 - remainder;
			stream.Seek(0, SeekOrigin.End);
			stream.Write(new byte[padding], 0, padding);
			stream.Position = 0;
		}
		return stream;
	}

	/// <summary>
	/// Writes flags, sizeExtra, cipher, hash, key size, provider and two more 4-byte words in the
	/// order Decrypt reads them. The trailing UTF-16 string is what Decrypt skips as the rest of
	/// the header.
	/// </summary>
	private byte[] BuildHeader()
	{
		using (var stream = new MemoryStream())
		{
			var writer = new BinaryWriter(stream);
			writer.Write((int)this.flags);
			writer.Write((int)this.sizeExtra);
			writer.Write((int)this.cipherAlgorithm);
			writer.Write((int)this.hashAlgorithm);
			writer.Write(this.keySize);
			writer.Write((int)this.providerType);
			writer.Write(new byte[]
			{
				0xA0,0xC7,0xDC,0x02,
				0x00,0x00,0x00,0x00,
			});
			writer.Write(Encoding.Unicode.GetBytes(ResourceStrings.GetString(-1865079424)));
			stream.Flush();
			return stream.ToArray();
		}
	}

	/// <summary>
	/// Must run after the salt is set and CreateVerifier has run. Its fields are written in the
	/// same order Decrypt reads them.
	/// </summary>
	private byte[] BuildVerifier()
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

	/// <summary>
	/// The header length written here tells Decrypt how many bytes remain to skip after its fixed
	/// header fields.
	/// </summary>
	private byte[] BuildEncryptionInfo(byte[] header, byte[] verifier)
	{
		using (var stream = new MemoryStream())
		{
			var writer = new BinaryWriter(stream);
			writer.Write(this.versionMajor);
			writer.Write(this.versionMinor);
			writer.Write((int)this.flags);
			writer.Write(header.Length);
			writer.Write(header);
			writer.Write(verifier);
			stream.Flush();
			return stream.ToArray();
		}
	}

	/// <summary>
	/// Order matters: the salt must exist before DeriveKey, and the key before CreateVerifier. The
	/// unpadded length is recorded before padding so that Decrypt can trim the padding off again.
	/// </summary>
	private void Encrypt(MemoryStream data, string password, out byte[] info, out byte[] package)
	{
		this.versionMajor = 3;
		this.versionMinor = 2;

		byte[] randomHash;
		using (Aes aes = Aes.Create())
		{
			// The salt is the first 16 bytes of a hash of a fresh random AES IV, and
			// verifierHashSize records that hash's length.
			randomHash = HashHelper.ComputeSha1(aes.IV);
		}
		this.verifierHashSize = randomHash.Length;
		this.saltSize = 16;
		this.salt = new byte[this.saltSize];
		Array.Copy(randomHash, this.salt, this.saltSize);
		{
			byte[] key = this.DeriveKey(password);
			this.CreateVerifier(key);
			int length = (int)data.Length;
			data = PadToBlockSize(data);
			{
				byte[] encrypted = new AesCipher().Encrypt(data.ToArray(), key);
				package = new byte[encrypted.Length + 8];
				// The package begins with the unpadded length as an 8-byte value, which Decrypt
				// reads back with BitConverter.ToInt64, followed by the ciphertext.
				Array.Copy(BitConverter.GetBytes((long)length), package, 8);
				Array.Copy(encrypted, 0, package, 8, encrypted.Length);
				{
					byte[] header = this.BuildHeader();
					{
						byte[] verifier = this.BuildVerifier();
						info = this.BuildEncryptionInfo(header, verifier);
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses a random AES IV as the verifier and stores it encrypted. Its hash is copied into a
	/// zero-filled 32-byte buffer and encrypted, matching the 32 bytes Decrypt reads for non-RC4
	/// providers.
	/// </summary>
	private void CreateVerifier(byte[] key)
	{
		byte[] verifier;
		using (Aes aes = Aes.Create())
		{
			verifier = aes.IV;
		}
		{
			var cipher = new AesCipher();
			this.encryptedVerifier = cipher.Encrypt(verifier, key);
			byte[] verifierHash = HashHelper.ComputeSha1(verifier);
			{
				byte[] padded = new byte[32];
				Array.Copy(verifierHash, padded, verifierHash.Length);
				this.encryptedVerifierHash = cipher.Encrypt(padded, key);
			}
		}
	}

	/// <summary>
	/// Hashes salt and password, rehashes 50000 times mixing in the loop index, then hashes once
	/// more with 0. It keeps the first keySize / 8 bytes of a final ComputeHash, so a keySize of
	/// 128 gives a 16-byte key. Returns null when keySize is under 8 or asks for more bytes than
	/// that hash holds.
	/// </summary>
	private byte[] DeriveKey(string password)
	{
		byte[] hash = PasswordHasher.Hash(this.salt, password);
		for (int i = 0; i < 50000; i++)
			hash = PasswordHasher.Hash(i, hash);
		hash = PasswordHasher.Hash(hash, 0);
		byte[] derived = new PasswordHasher().ComputeHash(hash);
		if (this.keySize < 8 || this.keySize / 8 > derived.Length)
			return null;
		byte[] key = new byte[this.keySize / 8];
		Array.Copy(derived, key, key.Length);
		return key;
	}

	/// <summary>
	/// Parsing fills the instance fields, so the later key derivation uses the salt and key size
	/// read from the file.
	/// </summary>
	private byte[] Decrypt(string password, byte[] info, byte[] package)
	{
		if (info == null || package == null)
			return null;
		using (var stream = new MemoryStream(info))
		{
			var reader = new BinaryReader(stream);
			this.versionMajor = reader.ReadUInt16();
			this.versionMinor = reader.ReadUInt16();
			this.flags = (EncryptionFlags)reader.ReadUInt32();
			// Version 4.4 is handed whole to AgileDecryptor, together with the raw info and
			// package bytes.
			if (this.versionMajor == 4 && this.versionMinor == 4)
				return new AgileDecryptor().Decrypt(password, info, package);
			uint headerSize = reader.ReadUInt32();    // header size
			// The header must cover the eight 4-byte fields read below and fit in the remaining
			// data. Each read subtracts 4, so a 40-byte header leaves 8 bytes to skip.
			if (headerSize < 32 || headerSize > stream.Length - stream.Position)
				throw new InvalidFileException();
			reader.ReadInt32();
			headerSize -= 4;
			this.sizeExtra = reader.ReadUInt32();
			headerSize -= 4;
			this.cipherAlgorithm = (CipherAlgorithm)reader.ReadUInt32();
			headerSize -= 4;
			this.hashAlgorithm = (HashAlgorithm2)reader.ReadUInt32();
			headerSize -= 4;
			this.keySize = reader.ReadInt32(); // KeyLen
			headerSize -= 4;
			this.providerType = (ProviderType)reader.ReadUInt32();
			headerSize -= 4;
			reader.ReadUInt32();
			headerSize -= 4;
			reader.ReadUInt32();
			headerSize -= 4;
			reader.ReadBytes((int)headerSize);    // skip remaining
			this.saltSize = reader.ReadInt32();
			// A negative salt size, or one larger than the bytes left, throws
			// InvalidFileException.
			if (this.saltSize < 0 || this.saltSize > stream.Length - stream.Position)
				throw new InvalidFileException();
			this.salt = reader.ReadBytes(this.saltSize);
			this.encryptedVerifier = reader.ReadBytes(16);
			this.verifierHashSize = reader.ReadInt32();
			// The length read here depends only on the provider: 20 bytes for RC4 and 32
			// otherwise. The stored verifierHashSize is not consulted.
			this.encryptedVerifierHash = reader.ReadBytes(this.providerType == ProviderType.RC4 ? 20 : 32);
		}
		byte[] key = this.DeriveKey(password);
		if (key == null)
			throw new InvalidOperationException(ResourceStrings.GetString(-1865079753));

		// Decrypt the entire encrypted data, then create a new stream.
		if (package.Length < 8)
			throw new InvalidFileException();
		// A negative stored length is rejected.
		long length = BitConverter.ToInt64(package, 0);
		if (length < 0)
			throw new InvalidFileException();
		package = new AesCipher().Decrypt(package, 8, package.Length - 8, key);
		// Decryption returns whole blocks, so the result is trimmed to the stored length: 100
		// stored with 112 decrypted returns 100 bytes.
		if (package.Length > length)
		{
			byte[] trimmed = new byte[length];
			Array.Copy(package, trimmed, trimmed.Length);
			return trimmed;
		}
		else
		{
			return package;
		}
	}

	/// <summary>
	/// A stream shorter than eight bytes fails the check, because ReadByte returns -1. The position
	/// is restored only for seekable streams.
	/// </summary>
	internal static bool IsEncryptedFile(Stream stream)
	{
		long position = stream.CanSeek ? stream.Position : 0;
		try
		{
			// an encrypted package starts with the compound file binary header
			for (int i = 0; i < 8; i++)
			{
				if (stream.ReadByte() != CompoundFileSignature[i])
					return false;
			}
			return true;
		}
		finally
		{
			if (stream.CanSeek)
				// restore position
				stream.Position = position;
		}
	}

	/// <summary>
	/// A plain file opened with a password throws DefaultFailureException, and without a password
	/// it is returned unchanged. A container without the encryption streams also returns the
	/// original stream.
	/// </summary>
	public static Stream OpenEncrypted(Stream stream, string password, Func<Stream, bool> validate)
	{
		try
		{
			bool hasPassword = !String.IsNullOrEmpty(password);
			if (!IsEncryptedFile(stream))
			{
				if (hasPassword)
					throw new DefaultFailureException();
				return stream;
			}
			long position = stream.CanSeek ? stream.Position : 0;
			var decrypted = DecryptToMemory(stream, password);
			if (stream.CanSeek)
				stream.Position = position;
			if (decrypted == null)
				return stream;
			// On a failed check, FallbackScheme is thrown when a password was supplied and
			// InvalidFileException otherwise.
			if (!validate(decrypted))
			{
				if (hasPassword)
					throw new FallbackScheme();
				throw new InvalidFileException();
			}
			return decrypted;
		}
		catch (CompoundFileException)
		{
			// Container errors become a null result only when no password was given.
			if (String.IsNullOrEmpty(password))
				return null;
			throw;
		}
	}

	public static MemoryStream DecryptToMemory(Stream stream, string password)
	{
		// A null or empty password is replaced by a fixed resource string before decrypting.
		return new OfficeEncryption().DecryptStream(stream, !String.IsNullOrEmpty(password) ? password : ResourceStrings.GetString(-1865079767));
	}

	/// <summary>
	/// Encrypt may append padding to source itself. Both streams are stored under the names
	/// ReadPackage looks up, then the container is completed and saved to output.
	/// </summary>
	public static void EncryptToStream(MemoryStream source, Stream output, string password)
	{
		byte[] info, package;
		new OfficeEncryption().Encrypt(source, password, out info, out package);
		using (var writer = new BinaryDocumentReader())
		{
			writer.GetIssues().AddStream(ResourceStrings.GetString(-1865079403), info);
			writer.GetIssues().AddStream(ResourceStrings.GetString(-1865079364), package);
			writer.GetIssues().Complete();
			writer.Save(output);
		}
	}
}
