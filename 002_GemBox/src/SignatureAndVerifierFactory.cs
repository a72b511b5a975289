/*
 * Acts as both a BouncyCastle signature factory and a verifier factory, built from one signer
 * provider, key, padding name and auxiliary object. Signing calculators wrap a
 * DefaultSignatureCalculator and verifying calculators a DefaultVerifierCalculator, each around a
 * signer created when the calculator is requested.
 */
using System.Diagnostics;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;

sealed class SignatureAndVerifierFactory : ISignatureFactory, IVerifierFactory
{
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   readonly SignerProvider signerProvider;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   readonly AsymmetricKeyParameter keyParameter;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   readonly string padding;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   readonly object auxInfo;
   [DebuggerBrowsable(DebuggerBrowsableState.Never)]
   readonly AlgorithmIdentifier algorithmIdentifier;

   public SignatureAndVerifierFactory(SignerProvider signatureAlgorithm, AsymmetricKeyParameter key, string proposedPadding, object auxiliaryInfo)
   {
      signerProvider = signatureAlgorithm;
      keyParameter = key;
      padding = proposedPadding;
      auxInfo = auxiliaryInfo;
      // The algorithm identifier is derived once from all four inputs and is reported as
      // AlgorithmDetails by both interfaces.
      algorithmIdentifier = AlgorithmHelper.mdf(signatureAlgorithm, key, proposedPadding, auxiliaryInfo);
   }

   /// <summary>
   /// true sets up the signer for signing and false for verifying; the stored identifier is passed
   /// back through AlgorithmHelper.mdi.
   /// </summary>
   ISigner CreateSigner(bool isForSigning) =>
      signerProvider.CreateSigner(isForSigning, keyParameter, padding, auxInfo, AlgorithmHelper.mdi(algorithmIdentifier));

   object ISignatureFactory.AlgorithmDetails => algorithmIdentifier;
   object IVerifierFactory.AlgorithmDetails => algorithmIdentifier;

   IStreamCalculator<IBlockResult> ISignatureFactory.CreateCalculator() => new DefaultSignatureCalculator(CreateSigner(true));

   IStreamCalculator<IVerifier> IVerifierFactory.CreateCalculator() => new DefaultVerifierCalculator(CreateSigner(false));
}
