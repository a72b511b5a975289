/*
 * Checks a data string against a signature with an elliptic-curve public key built into the code.
 * Each pair that passes is remembered in a static set, so later checks of the same pair return at
 * once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;

internal static partial class SignatureVerifier
{
	/// <summary>
	/// Only successful checks are stored; a failing pair is computed again on every call.
	/// </summary>
	private static ICollection<string> cache = new HashSet<string>();

	public static bool Verify(string data, string signature)
	{
		// The key is the plain concatenation of data and signature.
		var cacheKey = data + signature;

		if (cache.Contains(cacheKey))
			return true;

		var curve = EllipticCurve.GetDefault();
		var payload = CreatePayload(StringPool.GetString(-1530338887), curve);
		var signaturePoint = DecodeSignature(signature, curve);
		var hash = HashToInteger(data);

		var isValid = payload.Verify(hash, in signaturePoint);

		if (isValid)
			cache.Add(cacheKey);

		return isValid;
	}

	private static SignedPayload CreatePayload(string base64EncodedKey, EllipticCurve curve)
	{
		using (var stream = new MemoryStream(Convert.FromBase64String(base64EncodedKey)))
		{
			// The bytes are reversed because BigInteger reads byte arrays as little-endian, while
			// the key stores each coordinate with its most significant byte first.
			var x = StreamExtensions4.ReadBytes(stream).AsEnumerable().Reverse().ToArray();
			var y = StreamExtensions4.ReadBytes(stream).AsEnumerable().Reverse().ToArray();

			var point = new CurvePoint(new BigInteger(x), new BigInteger(y), curve);

			return new SignedPayload(in point);
		}
	}
}
