/*
 * Checks a Base64 signature against a string. The UTF-8 bytes of the data are hashed with
 * ByteUtils.wap, the hash becomes a BigInteger, and the signature is split into two BigInteger
 * halves. These are tested by a Verifier built from an embedded key. Only successful pairs are
 * cached, so failures are recomputed on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

/// <summary>
/// Verifies signatures against the built-in public key.
/// </summary>
internal static class SignatureVerifier
{
    /// <summary>
    /// The cache key is data concatenated with signature, so different splits that produce the same
    /// concatenation share one entry.
    /// </summary>
    private static ICollection<string> verifiedResults = new HashSet<string>();

    public static bool Verify(string data, string signature)
    {
        if (verifiedResults.Contains(data + signature))
            return true;

        var context = CryptoContext.aitx();
        var verifier = CreateVerifier(StringResources.GetString(1104261185), context);
        var signatureParams = ParseSignature(signature, context);
        var message = ToMessage(data);

        bool isValid = verifier.ims(message, in signatureParams);
        if (isValid)
            verifiedResults.Add(data + signature);

        return isValid;
    }

    private static BigInteger ToMessage(string data)
    {
        var hash = ByteUtils.wap(Encoding.UTF8.GetBytes(data));
        // Reversing makes the hash read big-endian, and the appended zero keeps the value
        // non-negative: the hash byte 0x80 becomes 128 rather than -128.
        return new BigInteger(hash.AsEnumerable().Reverse().Append((byte)0).ToArray());
    }

    private static PublicKeyParams ParseSignature(string signature, CryptoContext context)
    {
        byte[] bytes = Convert.FromBase64String(signature);
        // An odd length drops the last byte: 65 bytes give two 32-byte halves, and byte 64 is
        // ignored.
        int half = bytes.Length / 2;

        byte[] first = new byte[half];
        byte[] second = new byte[half];
        Array.Copy(bytes, first, half);
        Array.Copy(bytes, half, second, 0, half);

        byte[] firstValue = first.AsEnumerable().Reverse().Append((byte)0).ToArray();
        byte[] secondValue = second.AsEnumerable().Reverse().Append((byte)0).ToArray();

        return new PublicKeyParams(new BigInteger(firstValue), new BigInteger(secondValue), context);
    }

    private static Verifier CreateVerifier(string key, CryptoContext context)
    {
        using var stream = new MemoryStream(Convert.FromBase64String(key));

        // Two byte arrays are read in turn from the decoded key, and each is reversed so that
        // BigInteger reads it big-endian.
        byte[] first = StreamExtensions3.ReadBytes(stream).AsEnumerable().Reverse().ToArray();
        byte[] second = StreamExtensions3.ReadBytes(stream).AsEnumerable().Reverse().ToArray();

        var keyParams = new PrivateKeyParams(new BigInteger(first), new BigInteger(second), context);
        return new Verifier(in keyParams);
    }
}
