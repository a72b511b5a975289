/*
 * Checks a base64 signature over the UTF-8 bytes of a string with ECDSA on the NIST P-256 curve
 * and SHA-256, using a key read from a base64 resource string. A malformed base64 signature
 * returns false instead of throwing. If creating or running ECDsa raises a platform or
 * not-supported exception, the same data and signature go to gob.bkjs instead.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal static class EcdsaVerifier
{
	public static bool VerifySignature(string data, string signature)
	{
		byte[] dataBytes = Encoding.UTF8.GetBytes(data);
		byte[] signatureBytes;
		try
		{
			signatureBytes = Convert.FromBase64String(signature);
		}
		catch (FormatException)
		{
			return false;
		}

		try
		{
			using (ECDsa ecdsa = ECDsa.Create(ReadParameters(ResourceStrings.GetString(-1865048178))))
				return ecdsa.VerifyData(dataBytes, signatureBytes, HashAlgorithmName.SHA256);
		}
		catch (Exception e) when (e is PlatformNotSupportedException || e is NotImplementedException || e is NotSupportedException)
		{
			return gob.bkjs(data, signature);
		}
	}

	/// <summary>
	/// Reads the X coordinate bytes, then the Y coordinate bytes, then a flag; D is read only when
	/// the flag is true.
	/// </summary>
	private static ECParameters ReadParameters(string encodedKey)
	{
		using (var stream = new MemoryStream(Convert.FromBase64String(encodedKey)))
		{
			var parameters = default(ECParameters);
			parameters.Curve = ECCurve.NamedCurves.nistP256;
			parameters.Q = new ECPoint
			{
				X = StreamExtensions4.ReadByteArray(stream),
				Y = StreamExtensions4.ReadByteArray(stream)
			};

			if (StreamExtensions4.ReadBool(stream))
				parameters.D = StreamExtensions4.ReadByteArray(stream);

			return parameters;
		}
	}
}
