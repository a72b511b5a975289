/*
 * Checks whether a base64 signature is a valid ECDSA P-256 signature, using SHA-256, over the
 * UTF-8 bytes of a text, with an embedded public key. A signature that is not valid base64 gives
 * false. The key string is decoded with the StreamExtensions readers into ECParameters. If the
 * platform's ECDsa throws a not-supported or not-implemented exception, EccSignatureVerifier
 * checks the original strings instead; other exceptions reach the caller.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GemBox.Licensing.Ecc;

namespace GemBox.Licensing
{
	internal static class SignatureVerifier
	{
		private const string PublicKey =
            "IGTj5fnJc5wIeoub9ZkjZMpK21mNA1tU5k/ATtPka0lHIGVjywokrgVI3/AKhNmtcsTq+4v/suEbAElXEI2D8EtXAA==";

        /// <summary>
        /// Returns true or false from the platform check or the fallback; only a base64 failure is
        /// turned into false here.
        /// </summary>
        public static bool Verify(string text, string signatureString)
		{
            var textBytes = Encoding.UTF8.GetBytes(text);

            byte[] signature;

            try
            {
                signature = Convert.FromBase64String(signatureString);
            }
            catch (FormatException)
            {
                return false;
            }

            try
            {
                using (var ecDsa = ECDsa.Create(DeserializeKey(PublicKey)))
                    return ecDsa.VerifyData(textBytes, signature, HashAlgorithmName.SHA256);
            }
            catch (Exception exception)
            {
                // Only these three exception types switch to the fallback, which gets the
                // undecoded text and signature strings.
                if (exception is PlatformNotSupportedException ||
                    exception is NotImplementedException ||
                    exception is NotSupportedException)
                {
                    return EccSignatureVerifier.Verify(text, signatureString);
                }

                throw;
            }
        }

        /// <summary>
        /// Reads, in order, a length-prefixed X, a length-prefixed Y, one flag byte, and then a
        /// length-prefixed D only when the flag is nonzero.
        /// </summary>
        private static ECParameters DeserializeKey(string key)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(key)))
            {
                var result = new ECParameters
                {
                    Curve = ECCurve.NamedCurves.nistP256,
                    Q = new ECPoint
                    {
                        X = stream.ReadArray(),
                        Y = stream.ReadArray()
                    }
                };

                if (stream.ReadBoolean())
                {
                    result.D = stream.ReadArray();
                }

                return result;
            }
        }

		private static readonly byte[] ScngBlobPrefix = { 0x45, 0x43, 0x53, 0x31, 0x20, 0x00, 0x00, 0x00 };
	}
}
