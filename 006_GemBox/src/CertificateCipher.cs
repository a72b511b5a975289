/// <summary>
/// Decrypts data for an encryption handler with one X509 certificate given at construction. The
/// work is passed to CertificateKeyExtensions.Decrypt, and a null result from it becomes a
/// NotSupportedException with a resource message.
/// </summary>
internal sealed class CertificateCipher : EncryptionProviderBase {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Security.Cryptography.X509Certificates.X509Certificate2 certificate;

    internal CertificateCipher(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate) {
        this.certificate = certificate;
    }

    public override byte[] Decrypt(byte[] data, string algorithm, object parameters) {
        return CertificateKeyExtensions.Decrypt(certificate, data, algorithm, parameters) ?? throw new System.NotSupportedException(ResourceStrings.GetString(-1865307638));
    }
}
