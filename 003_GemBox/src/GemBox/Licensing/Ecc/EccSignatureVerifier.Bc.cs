using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Math;

namespace GemBox.Licensing.Ecc
{
    // The same P-256 check as EccSignatureVerifier.cs, whose own EC arithmetic (GemBox.Licensing.Math) is in no
    // folder; the curve math comes from the BouncyCastle package. Used where the platform ECDsa is missing (Mono).
    internal static class EccSignatureVerifier
    {
        private const string PublicKey =
            "IGTj5fnJc5wIeoub9ZkjZMpK21mNA1tU5k/ATtPka0lHIGVjywokrgVI3/AKhNmtcsTq+4v/" +
            "suEbAElXEI2D8EtXAA==";

        public static bool Verify(string text, string signatureString)
        {
            var curve = NistNamedCurves.GetByName("P-256");
            var domain = new ECDomainParameters(curve.Curve, curve.G, curve.N, curve.H);
            byte[] x, y;
            using (var stream = new System.IO.MemoryStream(Convert.FromBase64String(PublicKey)))
            {
                x = stream.ReadArray();
                y = stream.ReadArray();
            }
            var point = curve.Curve.CreatePoint(new BigInteger(1, x), new BigInteger(1, y));

            var bytes = Convert.FromBase64String(signatureString);
            int half = bytes.Length / 2;
            var r = new BigInteger(1, bytes, 0, half);
            var s = new BigInteger(1, bytes, half, half);

            byte[] hash;
            using (var sha = SHA256.Create())
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));

            var signer = new ECDsaSigner();
            signer.Init(false, new ECPublicKeyParameters(point, domain));
            return signer.VerifySignature(hash, r, s);
        }
    }
}
