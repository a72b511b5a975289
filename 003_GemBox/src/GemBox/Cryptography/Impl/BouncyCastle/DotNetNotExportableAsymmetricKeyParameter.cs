/*
 * Base for BouncyCastle private-key parameters whose key stays inside .NET, with signing delegated
 * to ExternalSignHash over a precomputed hash.
 */
using Org.BouncyCastle.Crypto;

namespace GemBox.Cryptography.Impl.BouncyCastle
{
    internal abstract class DotNetNotExportableAsymmetricKeyParameter : AsymmetricKeyParameter
    {
        public abstract byte[] ExternalSignHash(byte[] hash, string hashAlgorithm, object rsaSignaturePadding);

        /// <summary>
        /// Passing true marks the parameter as a private key.
        /// </summary>
        protected DotNetNotExportableAsymmetricKeyParameter() : base(true)
        {
        }
    }
}
