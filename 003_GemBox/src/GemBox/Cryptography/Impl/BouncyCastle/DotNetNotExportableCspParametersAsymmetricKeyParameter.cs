/*
 * Signs a precomputed hash with a key held by a CryptoAPI provider described by CspParameters. On
 * each call it opens an RSA or DSA provider, chosen by ProviderType.
 */
using System;
using System.Security.Cryptography;

namespace GemBox.Cryptography.Impl.BouncyCastle
{
    internal sealed class DotNetNotExportableCspParametersAsymmetricKeyParameter : DotNetNotExportableAsymmetricKeyParameter
    {
        private readonly CspParameters cspParameters;

        internal DotNetNotExportableCspParametersAsymmetricKeyParameter(CspParameters cspParameters)
        {
            this.cspParameters = cspParameters;
        }

        public override byte[] ExternalSignHash(byte[] hash, string hashAlgorithm, object rsaSignaturePadding)
        {
            int type = cspParameters.ProviderType;

            switch (type)
            {
                case (int) PROV.PROV_RSA_FULL:

                    using (var rsaCsp = new RSACryptoServiceProvider(cspParameters))
                    {
                        // An unrecognised friendly name falls back to the SHA-1 OID 1.3.14.3.2.26.
                        // The rsaSignaturePadding argument is not used on this path.
                        string hashAlgorithmOid = HashAlgorithmOids.All.FromFriendlyName(hashAlgorithm)?.Value ?? "1.3.14.3.2.26";
                        return rsaCsp.SignHash(hash, hashAlgorithmOid);
                    }

                case (int) PROV.PROV_DSS_DH:

                    using (var dsaCsp = new DSACryptoServiceProvider(cspParameters))
                    {
                        // Both hashAlgorithm and padding are ignored for DSA, which signs the hash
                        // bytes as given.
                        return dsaCsp.CreateSignature(hash);
                    }

                // Any other provider type, such as an elliptic-curve provider, cannot sign here.
                default: throw new NotSupportedException("Unsupported CspParameters.ProviderType");
            }
        }
    }
}
