/*
 * Checks a base64 signature string against a SHA-256 hash of a document id, using key values read
 * from a base64 string-table entry. Pairs that pass are cached. The signature is split into two
 * equal halves. Each half, the hash, and the two key blocks are byte-reversed into BigInteger's
 * little-endian order. The hash and the signature halves also get a trailing zero byte, so they
 * read as non-negative.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

/// <exclude/>
internal static class LicenseVerifier {

	private static ICollection<string> __DecryptedCache = new HashSet<string>();

	public static bool IsVerified(string documentId, string mac) {
		// The cache key is the plain concatenation of id and signature. Only successful checks are
		// stored, so failures are recomputed on every call.
		string a = documentId + mac;

		if (__DecryptedCache.Contains(a))
			return true;

		ColorSpaceBase A = ColorSpaceBase.Create();
		ColorSpaceWrapper B = LoadPublicKey(StringTable.Get(-1060928740), A);
		DecodeOptions C = ParseSignature(mac, A);
		BigInteger b = HashToInteger(documentId);
		bool result = B.Evaluate(b, in C);

		if (result)
			__DecryptedCache.Add(a);

		return result;
	}

	private static BigInteger HashToInteger(string data) {
		return new BigInteger(Digests.ComputeSha256(Encoding.UTF8.GetBytes(data)).AsEnumerable().Reverse().Append((byte)0).ToArray());
	}

	private static DecodeOptions ParseSignature(string mac, ColorSpaceBase _ctx) {
		byte[] A = Convert.FromBase64String(mac);

		int size = A.Length;
		byte[] e = new byte[size / 2];

		byte[] e2 = new byte[size / 2];

		Array.Copy(A, e, size / 2);
		Array.Copy(A, size / 2, e2, 0, size / 2);

		byte[] nByte1 = e.AsEnumerable().Reverse().ToArray().Append((byte)0).ToArray();

		byte[] nByte2 = e2.AsEnumerable().Reverse().ToArray().Append((byte)0).ToArray();

		return new DecodeOptions(new BigInteger(nByte1), new BigInteger(nByte2), _ctx);
	}

	private static ColorSpaceWrapper LoadPublicKey(string key, ColorSpaceBase _ctx) {
		using (MemoryStream A = new MemoryStream(Convert.FromBase64String(key))) {
			byte[] modulus = EcBinaryReader.ReadBlock(A).AsEnumerable().Reverse().ToArray();

			byte[] exponent = EcBinaryReader.ReadBlock(A).AsEnumerable().Reverse().ToArray();

			return new ColorSpaceWrapper(new ColorSpaceDefinition(new BigInteger(modulus), new BigInteger(exponent), _ctx));
		}
	}
}
