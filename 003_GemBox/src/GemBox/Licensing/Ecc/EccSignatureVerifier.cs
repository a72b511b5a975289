/*
 * Checks that a license text was signed by the embedded public key on the NIST P-256 curve. The
 * text's SHA-256 hash, the signature split into two numbers and the key read from a base64 string
 * go to an elliptic-curve signature check. Pairs that pass are remembered, so a later call with
 * the same text and signature skips the cryptography.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GemBox.Licensing.Math;

namespace GemBox.Licensing.Ecc
{
    internal static class EccSignatureVerifier
    {
        private const string PublicKey =
            "IGTj5fnJc5wIeoub9ZkjZMpK21mNA1tU5k/ATtPka0lHIGVjywokrgVI3/AKhNmtcsTq+4v/" +
            "suEbAElXEI2D8EtXAA==";

        public static bool Verify(string text, string signatureString)
        {
            // Only successful results are cached, keyed by the text and signature joined into one
            // string. A pair that fails is checked again on every call.
            if (alreadyValidLicenses.Contains(text + signatureString))
                return true;

            var curve = ECCurve.NistP256;

            var publicKey = DeserializeKey(PublicKey, curve);
            var signature = GetSignature(signatureString, curve);
            var hash = GetHash(text);

            bool isVerified = publicKey.VerifySignature(hash, signature);
            if (isVerified)
                alreadyValidLicenses.Add(text + signatureString);

            return isVerified;
        }

        private static BigInteger GetHash(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            return new BigInteger(SHA256.Create().ComputeHash(bytes), true);
        }

        private static ECSignature GetSignature(string signature, ECCurve curve)
        {
            var bytes = Convert.FromBase64String(signature);

            int size = bytes.Length;

            // The decoded signature is cut into two equal halves, which become the signature's
            // first and second numbers. With an odd length, the last byte goes into neither half.
            var bytes1 = new byte[size / 2];
            var bytes2 = new byte[size / 2];

            Array.Copy(bytes, bytes1, size / 2);
            Array.Copy(bytes, size / 2, bytes2, 0, size / 2);

            return new ECSignature(new BigInteger(bytes1, true), new BigInteger(bytes2, true), curve);
        }

        private static ECPublicKey DeserializeKey(string key, ECCurve curve)
        {
            using (var memoryStream = new System.IO.MemoryStream(Convert.FromBase64String(key)))
            {
                // The key stream holds two arrays read one after the other, which become the
                // point's first and second coordinates.
                var point = new ECPoint(new BigInteger(memoryStream.ReadArray(), false),
                    new BigInteger(memoryStream.ReadArray(), false), curve);

                return new ECPublicKey(point);
            }
        }

        private static ICollection<string> alreadyValidLicenses = new HashSet<string>();
    }
}
