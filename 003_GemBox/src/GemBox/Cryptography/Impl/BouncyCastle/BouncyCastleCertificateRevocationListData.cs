/*
 * Wraps a certificate revocation list that BouncyCastle's X509CrlParser parses from raw bytes
 * during construction, keeping the parsed list in a private field.
 */
using GemBox.Cryptography.Impl.BouncyCastle;
using GemBox.Cryptography.X509;
using Org.BouncyCastle.X509;

namespace GemBox.Cryptography.Impl.BouncyCastle
{
    internal sealed class BouncyCastleCertificateRevocationListData : CertificateRevocationListData
    {
        private readonly X509Crl crl;

        internal BouncyCastleCertificateRevocationListData(byte[] rawData)
        {
            crl = new X509CrlParser().ReadCrl(rawData);
        }
    }
}
