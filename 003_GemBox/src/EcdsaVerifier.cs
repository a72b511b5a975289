/// <summary>
/// Checks an ECDSA P-256 signature, hashed with SHA-256, over the UTF-8 bytes of an XML string,
/// using a key decoded from a stored Base64 label. On platforms without ECDsa support it hands the
/// same inputs to SignatureVerifier.Verify.
/// </summary>
internal static class EcdsaVerifier {
    public static bool VerifySignature(string xml, string signatureValue) {
        byte[] data = System.Text.Encoding.UTF8.GetBytes(xml);

        byte[] signature;
        try {
            // A signature that isn't valid Base64 is reported as not verified instead of throwing.
            signature = System.Convert.FromBase64String(signatureValue);
        } catch (System.FormatException) {
            return false;
        }

        try {
            using (var ecdsa = System.Security.Cryptography.ECDsa.Create(ReadPublicKey(StringTable.GetLabel(-535493745)))) {
                return ecdsa.VerifyData(data, signature, System.Security.Cryptography.HashAlgorithmName.SHA256);
            }
        } catch (System.Exception ex) when (
            ex is System.PlatformNotSupportedException ||
            ex is System.NotImplementedException ||
            ex is System.NotSupportedException)
        {
            // Only these three not-supported exception types lead here; other errors from key
            // import or verification propagate.
            return SignatureVerifier.Verify(xml, signatureValue);
        }
    }

    private static System.Security.Cryptography.ECParameters ReadPublicKey(string keyData) {
        using (var stream = new System.IO.MemoryStream(System.Convert.FromBase64String(keyData))) {
            // X and then Y are read from one stream; a third integer, if present, becomes D,
            // otherwise D is null and only the public point is set.
            return new System.Security.Cryptography.ECParameters {
                Curve = System.Security.Cryptography.ECCurve.NamedCurves.nistP256,
                Q = new System.Security.Cryptography.ECPoint {
                    X = AsnReader.ReadInteger(stream),
                    Y = AsnReader.ReadInteger(stream)
                },
                D = AsnReader.HasMore(stream) ? AsnReader.ReadInteger(stream) : null
            };
        }
    }
}
