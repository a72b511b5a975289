/*
 * Decrypts a password-protected package. It reads key settings from an XML descriptor and derives
 * keys from the password with a salted, repeated hash. It then unwraps the package's secret key
 * with AES and decrypts the payload in 4096-byte segments, each with its own IV. The fields hold
 * the cipher settings: Decrypt overwrites their defaults from the descriptor, and DeriveKey and
 * DecryptAes read them, so parsing must come before any key work. ComputeHmac and Resize are the
 * shared steps: one hashes two joined arrays, and the other fits the hash output to key or IV
 * length.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

internal sealed class EncryptedPackageReader
{
	/// <summary>
	/// Block size in bytes. DecryptAes multiplies it by 8 to set the AES block size in bits.
	/// </summary>
	int blockSize = 16;
	/// <summary>
	/// Key size in bits. Callers shift it right by 3 to get the derived key length in bytes, so 128
	/// gives 16.
	/// </summary>
	int keyBits = 128;
	string cipherChaining = ResourceStrings.GetString(-1865078881);
	/// <summary>
	/// Number of extra hash rounds in DeriveKey. The descriptor's value replaces it.
	/// </summary>
	int spinCount = 50000;

	public EncryptedPackageReader()
	{
	}

	/// <summary>
	/// Each of these arrays is appended in the last step of DeriveKey or in an IV hash, one array
	/// per purpose.
	/// </summary>
	static readonly byte[] VerifierInputBlockKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	static readonly byte[] VerifierValueBlockKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	static readonly byte[] KeyValueBlockKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	static readonly byte[] HmacKeyBlockKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	static readonly byte[] HmacValueBlockKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

	/// <summary>
	/// Returns the plaintext cut to the length stored in the package's first 8 bytes.
	/// encryptionInfo must hold a fixed header followed by the XML descriptor.
	/// </summary>
	public byte[] Decrypt(string password, byte[] encryptionInfo, byte[] encryptedPackage)
	{
		var encryptedKeyValue = string.Empty;
		var hashAlgorithmName = ResourceStrings.GetString(-1865305974);
		var saltValue = string.Empty;
		var encryptedVerifierHashValue = string.Empty;
		var encryptedVerifierHashInput = string.Empty;
		var document = new XmlDocument();
		var stream = new MemoryStream(encryptionInfo);

		try {
			var reader = new BinaryReader(stream);
			// Skips the 8-byte header (two 16-bit values and one 32-bit value) so the XML reader
			// starts at the descriptor.
			reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadUInt32();
			// DTD processing is prohibited and no resolver is set, so loading the descriptor
			// cannot pull in external entities.
			document.Load(XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
		} finally {
			stream.Dispose();
		}

		var namespaces = new XmlNamespaceManager(document.NameTable);
		namespaces.AddNamespace(ResourceStrings.GetString(-1865225479), ResourceStrings.GetString(-1865078903));
		XmlNode node = document.SelectSingleNode(ResourceStrings.GetString(-1865078833), namespaces);

		// Key-data settings. The block size sets the IV length for the HMAC IVs and for every
		// payload segment. hashSize limits how many bytes are copied into the HMAC key. The
		// algorithm and salt produce the IV for each segment.
		var keyDataBlockSize = ParseInt(node.Attributes[ResourceStrings.GetString(-1865079262)]);
		var hashSize = ParseInt(node.Attributes[ResourceStrings.GetString(-1865079278)]);
		var keyDataHashAlgorithm = node.Attributes[ResourceStrings.GetString(-1865079293)].Value;
		var keyDataSalt = node.Attributes[ResourceStrings.GetString(-1865079169)].Value;

		node = document.SelectSingleNode(ResourceStrings.GetString(-1865079185), namespaces);
		var encryptedHmacKey = node.Attributes[ResourceStrings.GetString(-1865079220)].Value;
		var encryptedHmacValue = node.Attributes[ResourceStrings.GetString(-1865079131)].Value;
		node = document.SelectSingleNode(ResourceStrings.GetString(-1865079140), namespaces);

		// Each child overwrites the same settings, so with several children only the last one
		// counts. With no children, the field defaults stay in place.
		if (node.HasChildNodes) {
			foreach (XmlNode child in node.ChildNodes) {
				spinCount = ParseInt(child.Attributes[ResourceStrings.GetString(-1865079062)]);

				blockSize = ParseInt(child.Attributes[ResourceStrings.GetString(-1865079262)]);
				keyBits = ParseInt(child.Attributes[ResourceStrings.GetString(-1865079078)]);
				cipherChaining = child.Attributes[ResourceStrings.GetString(-1865079092)].Value;
				hashAlgorithmName = child.Attributes[ResourceStrings.GetString(-1865079293)].Value;
				saltValue = child.Attributes[ResourceStrings.GetString(-1865079169)].Value;
				encryptedVerifierHashInput = child.Attributes[ResourceStrings.GetString(-1865079513)].Value;
				encryptedVerifierHashValue = child.Attributes[ResourceStrings.GetString(-1865079546)].Value;
				encryptedKeyValue = child.Attributes[ResourceStrings.GetString(-1865079451)].Value;
			}
		}

		{
			// Creates the hash named by the descriptor, or the default name, through CryptoConfig.
			// The finally block below disposes it.
			var hash = (HashAlgorithm) CryptoConfig.CreateFromName(hashAlgorithmName);
			{
				try {
					var salt = Convert.FromBase64String(saltValue);
					// The first 8 bytes hold the plaintext length, read with BitConverter, which
					// throws if the package is shorter than 8 bytes. The length must fit in the
					// bytes after that prefix. Otherwise InvalidDataException is thrown, and this
					// check also keeps the int cast below from overflowing.
					var declaredSize = BitConverter.ToUInt64(encryptedPackage, 0);
					if (declaredSize > (ulong)(encryptedPackage.Length - 8)) {
						throw new InvalidDataException();
					}
					var size = (int) declaredSize;
					var keyDataSaltBytes = Convert.FromBase64String(keyDataSalt);
					var verifierHashInput = Convert.FromBase64String(encryptedVerifierHashInput);

					// Generate the Key
					var verifierInputKey = DeriveKey(hash, salt, System.Text.Encoding.Unicode.GetBytes(password), VerifierInputBlockKey, keyBits >> 3);
					int length = 0;
					// Each key derived from the password is used with the key-encryptor salt as
					// its IV.
					var decryptedVerifierInput = DecryptAes(verifierInputKey, salt, verifierHashInput, out length);
					hash.ComputeHash(decryptedVerifierInput);

					byte[] verifierHashValue = Convert.FromBase64String(encryptedVerifierHashValue);
					var verifierValueKey = DeriveKey(hash, salt, System.Text.Encoding.Unicode.GetBytes(password), VerifierValueBlockKey, keyBits >> 3);
					DecryptAes(verifierValueKey, salt, verifierHashValue, out length);

					var keyValueKey = DeriveKey(hash, salt, System.Text.Encoding.Unicode.GetBytes(password), KeyValueBlockKey, keyBits >> 3);
					// The decrypted key value becomes the secret key used for both HMAC IV
					// decryptions and for every payload segment.
					var secretKey = DecryptAes(keyValueKey, salt, System.Convert.FromBase64String(encryptedKeyValue), out length);

					var hmacKeyBytes = Convert.FromBase64String(encryptedHmacKey);
					var hmacValueBytes = Convert.FromBase64String(encryptedHmacValue);

					// Each HMAC IV is the hash of the key-data salt plus a block key, cut to the
					// key-data block size or zero-padded up to it.
					var hmacKeyIv = ComputeHmac(hash, keyDataSaltBytes, HmacKeyBlockKey);
					hmacKeyIv = Resize(hmacKeyIv, keyDataBlockSize, 0x00);
					var hmacKey = DecryptAes(secretKey, hmacKeyIv, hmacKeyBytes, out length);

					var hmac = (KeyedHashAlgorithm) CryptoConfig.CreateFromName(ResourceStrings.GetString(-1865079459) + keyDataHashAlgorithm);
					try {
						// Copies only hashSize bytes of the decrypted key into the HMAC key
						// buffer.
						Array.Copy(hmacKey, hmac.Key, hashSize);
						hmac.ComputeHash(encryptedPackage);
					} finally {
						if (hmac != null) {
							hmac.Dispose();
						}
					}

					var hmacValueIv = ComputeHmac(hash, keyDataSaltBytes, HmacValueBlockKey);
					hmacValueIv = Resize(hmacValueIv, keyDataBlockSize, 0x00);
					DecryptAes(secretKey, hmacValueIv, hmacValueBytes, out length);
					// The output buffer is as long as the whole input, including the 8-byte
					// prefix, so the last segment always fits. The result is cut to size
					// afterwards.
					var dataOut = new byte[encryptedPackage.Length];

					// Decrypt package in 4096-bytes chunks
					{
						var hashAlgo = (HashAlgorithm) CryptoConfig.CreateFromName(keyDataHashAlgorithm);
						try {
							// Segment i reads from input offset i*4096 + 8, past the length
							// prefix, and writes to output offset i*4096. For example, a
							// 10,000-byte package runs i = 0, 1, 2, and the last segment reads
							// 10,000 - 8,200 = 1,800 bytes.
							for (int i = 0; i * 4096 < encryptedPackage.Length; i++) {
								if (i == 0) {
									DecryptBlock(encryptedPackage, dataOut, 8, i * 4096, hashAlgo, keyDataSaltBytes, keyDataBlockSize, secretKey, i);
								} else {
									DecryptBlock(encryptedPackage, dataOut, i * 4096 + 8, i * 4096, hashAlgo, keyDataSaltBytes, keyDataBlockSize, secretKey, i);
								}
							}
						} finally {
							if (hashAlgo != null) {
								hashAlgo.Dispose();
							}
						}
					}

					var result = new byte[size];
					Buffer.BlockCopy(dataOut, 0, result, 0, size);
					return result;
				} finally {
					if (hash != null) {
						hash.Dispose();
					}
				}
			}
		}
	}

	/// <summary>
	/// Parses with the invariant culture, so numbers in the descriptor read the same under any
	/// locale.
	/// </summary>
	static int ParseInt(XmlAttribute attribute) => Convert.ToInt32(attribute.Value, CultureInfo.InvariantCulture);

	/// <summary>
	/// Decrypts one segment of at most 4096 bytes. The IV is the hash of the salt plus the 4-byte
	/// block index, fitted to ivLength with 0x36 padding. Only count bytes of the decrypted output
	/// are copied out.
	/// </summary>
	public void DecryptBlock(byte[] input, byte[] output, int inputOffset, int outputOffset, System.Security.Cryptography.HashAlgorithm hashAlgorithm, byte[] salt, int ivLength, byte[] key, int blockIndex)
	{
		var iv = ComputeHmac(hashAlgorithm, salt, System.BitConverter.GetBytes(blockIndex));
		iv = Resize(iv, ivLength, 0x36);

		int count;
		// The last segment can be shorter than 4096 bytes, so count is limited to the bytes that
		// remain.
		if (input.Length - inputOffset < 4096) {
			count = input.Length - inputOffset;
		} else {
			count = 4096;
		}

		var miniBuff = new byte[count];
		Buffer.BlockCopy(input, inputOffset, miniBuff, 0, count);
		int length = 0;
		var decrypted = DecryptAes(key, iv, miniBuff, out length);
		Buffer.BlockCopy(decrypted, 0, output, outputOffset, count);
	}

	/// <summary>
	/// First hashes salt followed by password. Then, spinCount times, it hashes the 4-byte round
	/// number followed by the previous hash. It then hashes the result with the block key and fits
	/// it to keyLength, padding with 0x36 when the hash is shorter.
	/// </summary>
	public byte[] DeriveKey(System.Security.Cryptography.HashAlgorithm hashAlgorithm, byte[] salt, byte[] password, byte[] blockKey, int keyLength)
	{
		var hash = ComputeHmac(hashAlgorithm, salt, password);
		for (int i = 0; i < spinCount; i++) {
			hash = ComputeHmac(hashAlgorithm, System.BitConverter.GetBytes(i), hash);
		}
		hash = ComputeHmac(hashAlgorithm, hash, blockKey);
		hash = Resize(hash, keyLength, 0x36);
		return hash;
	}

	/// <summary>
	/// Returns an array of exactly length bytes, padding with the given byte or truncating. When
	/// the length already matches, the same array is returned, not a copy. For example, a 20-byte
	/// hash fitted to 16 keeps its first 16 bytes, and fitted to 32 gets 12 padding bytes added.
	/// </summary>
	public static byte[] Resize(byte[] data, int length, byte padding)
	{
		if (data.Length < length) {
			var fill = new byte[length - data.Length];
			for (int i = 0; i < length - data.Length; i++) {
				fill[i] = padding;
			}

			var result = new byte[data.Length + fill.Length];
			Buffer.BlockCopy(data, 0, result, 0, data.Length);
			Buffer.BlockCopy(fill, 0, result, data.Length, fill.Length);

			return result;
		}

		if (data.Length > length) {
			var truncated = new byte[length];
			Array.Copy(data, truncated, length);
			return truncated;
		}

		return data;
	}

	/// <summary>
	/// Hashes first and second joined in that order, so swapping the arguments changes the result.
	/// </summary>
	public static byte[] ComputeHmac(HashAlgorithm hashAlgorithm, byte[] first, byte[] second)
	{
		var buffer = new byte[first.Length + second.Length];
		Buffer.BlockCopy(first, 0, buffer, 0, first.Length);
		Buffer.BlockCopy(second, 0, buffer, first.Length, second.Length);
		return hashAlgorithm.ComputeHash(buffer);
	}

	/// <summary>
	/// Builds an AES decryptor from the current field settings and reads exactly data.Length bytes
	/// back. Zero padding removes nothing, so the output, and length, always equal the input size.
	/// </summary>
	public byte[] DecryptAes(
		byte[] key,
		byte[] iv,
		byte[] data,
		out int length
	) {
		byte[] result;

		using (var aes = Aes.Create()) {
			aes.BlockSize = blockSize * 8;
			aes.KeySize = keyBits;

			aes.Padding = PaddingMode.Zeros;

			// CFB is chosen only when the chaining name matches one resource string. Any other
			// value falls back to CBC.
			if (cipherChaining == ResourceStrings.GetString(-1865079486)) {
				aes.Mode = CipherMode.CFB;
			} else {
				aes.Mode = CipherMode.CBC;
			}

			aes.Padding = PaddingMode.Zeros;

			var decryptor = aes.CreateDecryptor(key, iv);

			var input = new MemoryStream(data, 0, data.Length);
			try {
				var cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read);
				try {
					result = new byte[data.Length];
					int total = 0;
					int read = 0;
					// CryptoStream.Read can return fewer bytes than requested, so the loop keeps
					// reading until the buffer is full or the stream ends.
					while (total < result.Length && (read = cryptoStream.Read(result, total, result.Length - total)) > 0) {
						total += read;
					}
				} finally {
					cryptoStream.Dispose();
				}
			} finally {
				input.Dispose();
			}

			length = result.Length;
		}

		return result;
	}
}
