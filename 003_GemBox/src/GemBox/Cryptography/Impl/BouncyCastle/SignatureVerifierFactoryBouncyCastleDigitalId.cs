/*
 * Adapts a BouncyCastleDigitalId to BouncyCastle's ISignatureFactory and IVerifierFactory, so one
 * set of settings serves both signing and verification. The constructor stores the digital ID,
 * public key info, hash algorithm name and RSA padding. It then derives the signature
 * AlgorithmIdentifier once, and both interfaces report it as their algorithm details. Each
 * CreateCalculator call asks the digital ID for a new signer, passing the BouncyCastle algorithm
 * name derived from that identifier, and wraps it in a signing or verifying stream calculator.
 */
using System.Diagnostics;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.X509;

namespace GemBox.Cryptography.Impl.BouncyCastle
{
    internal sealed class SignatureVerifierFactoryBouncyCastleDigitalId : ISignatureFactory, IVerifierFactory
    {
        private readonly BouncyCastleDigitalId digitalId;
        private readonly SubjectPublicKeyInfo subjectPublicKeyInfo;
        private readonly string hashAlgorithm;
        private readonly object rsaSignaturePadding;
        private readonly AlgorithmIdentifier algorithmIdentifier;

        public SignatureVerifierFactoryBouncyCastleDigitalId(BouncyCastleDigitalId digitalId, SubjectPublicKeyInfo subjectPublicKeyInfo, string hashAlgorithm, object rsaSignaturePadding)
        {
            this.digitalId = digitalId;
            this.subjectPublicKeyInfo = subjectPublicKeyInfo;
            this.hashAlgorithm = hashAlgorithm;
            this.rsaSignaturePadding = rsaSignaturePadding;

            // Computing this once keeps AlgorithmDetails and every signer created later on the
            // same algorithm.
            algorithmIdentifier = BouncyCastleHelpers.CreateSignatureAlgorithmIdentifier(digitalId, subjectPublicKeyInfo, hashAlgorithm, rsaSignaturePadding);
        }

        /// <summary>
        /// Creates a separate ISigner on every call, so calculators share no signer state.
        /// forSigning selects signing or verification mode.
        /// </summary>
        private ISigner CreateSigner(bool forSigning)
        {
            return digitalId.CreateSigner(forSigning, subjectPublicKeyInfo, hashAlgorithm, rsaSignaturePadding, BouncyCastleHelpers.GetSignatureAlgorithmBouncyCastleName(algorithmIdentifier));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object ISignatureFactory.AlgorithmDetails => algorithmIdentifier;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IVerifierFactory.AlgorithmDetails => algorithmIdentifier;

        /// <summary>
        /// Wraps a signer created in signing mode.
        /// </summary>
        IStreamCalculator ISignatureFactory.CreateCalculator() => new DefaultSignatureCalculator(CreateSigner(forSigning: true));

        /// <summary>
        /// A verifier calculator is used for verification, with the signer in verify mode.
        /// </summary>
        IStreamCalculator IVerifierFactory.CreateCalculator() => new DefaultVerifierCalculator(CreateSigner(forSigning: false));
    }
}
