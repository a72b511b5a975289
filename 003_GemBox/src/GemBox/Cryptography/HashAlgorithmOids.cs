/*
 * Gathers hash algorithm OIDs, their digest sizes and one-shot hashing helpers. The OID table maps
 * each OID to a name and adds hyphenated aliases. The size table and ComputeHash take algorithm
 * names rather than OIDs, so an OID must first be turned into a name, for example with
 * All.ToFriendlyName.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace GemBox.Cryptography {

	static class HashAlgorithmOids {
		public const string MD5 = "1.2.840.113549.2.5";
		public const string RIPEMD160 = "1.3.36.3.2.1";
		public const string SHA1 = "1.3.14.3.2.26";
		public const string SHA256 = "2.16.840.1.101.3.4.2.1";
		public const string SHA384 = "2.16.840.1.101.3.4.2.2";
		public const string SHA512 = "2.16.840.1.101.3.4.2.3";

		#region Public methods

		/// <exception cref="ArgumentNullException">
		/// <paramref name="hashAlgorithm"/> is <see langword="null"/>.
		/// </exception>
		public static int GetHashSize(string hashAlgorithm) {
			// Lookup is by primary name only: "SHA384" gives 48, but the alias "SHA-384" is not a
			// key and gives -1.
			if (hashSizes.TryGetValue(hashAlgorithm, out int value))
				return value;
			return -1;
		}

		/// <exception cref="ArgumentNullException">
		/// <paramref name="inputStream"/> is <see langword="null"/>.
		/// </exception>
		public static byte[] ComputeHash(string hashName, Stream inputStream) {
			// Each call creates the algorithm from its name and disposes it once the digest is
			// computed, so no instance is shared between calls.
			using (HashAlgorithm hashAlgorithm = HashAlgorithm.Create(hashName))
				return hashAlgorithm.ComputeHash(inputStream);
		}

		/// <exception cref="ArgumentNullException">
		/// <paramref name="buffer"/> is <see langword="null"/>.
		/// </exception>
		public static byte[] ComputeHash(string hashName, byte[] buffer, int offset, int count) {
			using (HashAlgorithm hashAlgorithm = HashAlgorithm.Create(hashName))
				return hashAlgorithm.ComputeHash(buffer, offset, count);
		}

		/// <exception cref="ArgumentNullException">
		/// <paramref name="buffer"/> is <see langword="null"/>.
		/// </exception>
		public static byte[] ComputeHash(string hashName, byte[] buffer) {
			using (HashAlgorithm hashAlgorithm = HashAlgorithm.Create(hashName))
				return hashAlgorithm.ComputeHash(buffer);
		}

		#endregion

		#region Private static methods and fields

		/// <summary>
		/// Digest lengths are in bytes; for example, SHA256 yields 32 bytes (256 bits).
		/// </summary>
		private static readonly Dictionary<string, int> hashSizes = new Dictionary<string, int> {
			{ "MD5", 16 },
			{ "RIPEMD160", 20 },
			{ "SHA1", 20 },
			{ "SHA256", 32 },
			{ "SHA384", 48 },
			{ "SHA512", 64 },
		};
		/// <summary>
		/// Aliases leave the primary names in place, so FromFriendlyName("SHA-1") returns an Oid
		/// named "SHA1".
		/// </summary>
		public static readonly OidRepository All = new OidRepository {
			{ MD5, "MD5" },
			{ RIPEMD160, "RIPEMD160" },
			{ SHA1, "SHA1" },
			{ SHA256, "SHA256" },
			{ SHA384, "SHA384" },
			{ SHA512, "SHA512" },
		}.AddFriendlyName("RIPEMD-160", RIPEMD160).AddFriendlyName("SHA-1", SHA1).AddFriendlyName("SHA-256", SHA256).AddFriendlyName("SHA-384", SHA384).AddFriendlyName("SHA-512", SHA512).Seal();

		#endregion
	}
}
