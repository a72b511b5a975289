/*
 * Checks a base64 signature against the UTF-8 bytes of an XML string, using ECDSA on the P-256
 * curve with SHA-256 and a public key decoded from a stored string. Malformed base64 gives false.
 * When the platform lacks ECDSA support, the same two strings go to LicenseVerifier instead.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

static class SignatureVerifier
{
    public static bool VerifySignature(string xmlString, string signatureString)
    {
        var xmlBytes = Encoding.UTF8.GetBytes(xmlString);
        byte[] signatureBytes;
        try
        {
            signatureBytes = Convert.FromBase64String(signatureString);
        }
        catch (FormatException)
        {
            return false;
        }

        try
        {
            using var ecDsa = ECDsa.Create(CreateParameters(StringTable.GetString(-1060928740)));
            return ecDsa.VerifyData(xmlBytes, signatureBytes, HashAlgorithmName.SHA256);
        }
        catch (Exception ex) when (ex is PlatformNotSupportedException or NotImplementedException or NotSupportedException)
        {
            return LicenseVerifier.IsVerified(xmlString, signatureString);
        }
    }

    static ECParameters CreateParameters(string publicKey)
    {
        // The key blob holds X bytes, then Y bytes, then a flag saying whether a private scalar D
        // follows. Verification needs only the public point X, Y.
        using var memoryStream = new MemoryStream(Convert.FromBase64String(publicKey));
        return new ECParameters
        {
            Curve = ECCurve.NamedCurves.nistP256,
            Q = new ECPoint
            {
                X = EcBinaryReader.ReadByteArray(memoryStream),
                Y = EcBinaryReader.ReadByteArray(memoryStream),
            },
            D = EcBinaryReader.ReadBoolean(memoryStream) ? EcBinaryReader.ReadByteArray(memoryStream) : null
        };
    }
}
