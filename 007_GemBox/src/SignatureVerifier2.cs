using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Verifies a UTF-8 text against a Base64 ECDSA signature over SHA-256, using a public key taken
/// from the string pool. The key is imported into CNG as an ECC public blob. A signature that is
/// not valid Base64 returns false. When CNG is not available on the platform, the check is
/// delegated to SignatureVerifier.Verify with the same inputs.
/// </summary>
internal static class SignatureVerifier2
{
    /// <summary>
    /// The length field is little-endian, so 0x20 declares 32 bytes for each coordinate that
    /// follows.
    /// </summary>
    private static readonly byte[] Header = { /* Magic. */ (byte)'E', (byte)'C', (byte)'S', (byte)'1', /* Key length. */ 0x20, 0x0, 0x0, 0x0 };

    [SuppressMessage("Security Code Smell", "S4426:Cryptographic keys should be robust")]
    [SuppressMessage("Blocker Code Smell", "S4423:Weak SSL/TLS protocols should not be used")]
    public static bool Verify(string text, string signature)
    {
        var textBytes = Encoding.UTF8.GetBytes(text);
        byte[] signatureBytes;

        try
        {
            signatureBytes = Convert.FromBase64String(signature);
        }
        catch (FormatException)
        {
            // Only malformed Base64 is turned into false here, and other failures go to the
            // handler below.
            return false;
        }

        try
        {
            using var verifier = new ECDsaCng(EccPublicKey(StringPool.GetString(-1530338887)));
            verifier.HashAlgorithm = CngAlgorithm.Sha256;

            return verifier.VerifyData(textBytes, signatureBytes);
        }
        catch (Exception exception)
        {
            // Fall back to another verifier if CNG methods are not available.
            if (exception is PlatformNotSupportedException or NotImplementedException or NotSupportedException)
                return SignatureVerifier.Verify(text, signature);

            // Exceptions other than the three platform-support types propagate to the caller
            // unchanged.
            throw;
        }
    }

    private static CngKey EccPublicKey(string base64PublicKeyPoint)
    {
        using var binaryWriter = new MemoryStream();

        // ECC_PUBLIC_BLOB structure.
        binaryWriter.Write(Header, 0, Header.Length);
        using var binaryReader = new MemoryStream(Convert.FromBase64String(base64PublicKeyPoint));
        // The x and y coordinates are read one after the other from the decoded key data. They are
        // appended after the header in that order, as the blob layout requires.
        var x = StreamExtensions4.ReadBytes(binaryReader);
        var y = StreamExtensions4.ReadBytes(binaryReader);
        binaryWriter.Write(x, 0, x.Length);
        binaryWriter.Write(y, 0, y.Length);

        return CngKey.Import(binaryWriter.ToArray(), CngKeyBlobFormat.EccPublicBlob);
    }
}
