/*
 * Signs a precomputed hash with the private key of an X509Certificate2. The arguments go to
 * ExecuteOnPrivateKey, and the callback picks an algorithm by the runtime type of the key it
 * receives. RSA keys use the named hash and a padding chosen from the caller's object. DSA and
 * ECDsa keys sign the hash directly, and any other key type throws.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;

namespace GemBox.Cryptography.Impl.BouncyCastle
{
    internal sealed class DotNetNotExportableX509Certificate2AsymmetricKeyParameter : DotNetNotExportableAsymmetricKeyParameter
    {
        private readonly X509Certificate2 certificate;

        internal DotNetNotExportableX509Certificate2AsymmetricKeyParameter(X509Certificate2 certificate)
        {
            this.certificate = certificate;
        }

        public override byte[] ExternalSignHash(byte[] hash, string hashAlgorithm, object rsaSignaturePadding)
        {
            // The arguments travel as a tuple, so the callback reads them from parameters instead
            // of capturing them.
            return certificate.ExecuteOnPrivateKey((hash, hashAlgorithm, rsaSignaturePadding), (privateKey, parameters) =>
            {
                switch (privateKey)
                {
                    case RSA rsa:
                        // Padding is chosen by comparing the object's ToString with "Pss". For
                        // example, a value printing "Pss" selects PSS, while null or any other
                        // value gives PKCS#1.
                        return rsa.SignHash(
                            parameters.hash,
                            new HashAlgorithmName(parameters.hashAlgorithm),
                            parameters.rsaSignaturePadding?.ToString() == nameof(RSASignaturePadding.Pss)
                                ? RSASignaturePadding.Pss
                                : RSASignaturePadding.Pkcs1
                        );

                    // These branches ignore hashAlgorithm and padding.
                    case DSA dsa: return dsa.CreateSignature(parameters.hash);
                    case ECDsa ecdsa: return ecdsa.SignHash(parameters.hash);
                    default: throw new NotSupportedException("Unsupported private key type.");
                }
            });
        }
    }
}
