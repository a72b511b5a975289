/*
 * Acts as both a BouncyCastle signature factory and verifier factory built from one builder, key,
 * algorithm name and parameter object. The algorithm identifier is derived once through fsg.azxt
 * and returned by both AlgorithmDetails properties. Each CreateCalculator call asks the builder
 * for a fresh ISigner, in signing or verifying mode, and wraps it in the matching BouncyCastle
 * calculator.
 */
using System.Diagnostics;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
internal sealed class SignatureCalculatorFactory : ISignatureFactory, IVerifierFactory
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly SignerBuilder signerBuilder;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AsymmetricKeyParameter key;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string algorithm;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object parameters;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AlgorithmIdentifier algorithmDetails;

    public SignatureCalculatorFactory(SignerBuilder builder, AsymmetricKeyParameter key, string algorithm, object parameters)
    {
        signerBuilder = builder;
        this.key = key;
        this.algorithm = algorithm;
        this.parameters = parameters;
        algorithmDetails = fsg.azxt(builder, key, algorithm, parameters);
    }

    /// <summary>
    /// The last argument is derived from the stored identifier through fsg.azxw, not from the raw
    /// algorithm name.
    /// </summary>
    private ISigner CreateSigner(bool forSigning)
    {
        return signerBuilder.bldi(forSigning, key, algorithm, parameters, fsg.azxw(algorithmDetails));
    }

    /// <summary>
    /// These members are explicit, so they are reachable only through ISignatureFactory or
    /// IVerifierFactory references.
    /// </summary>
    object ISignatureFactory.AlgorithmDetails
    {
        get { return algorithmDetails; }
    }

    object IVerifierFactory.AlgorithmDetails
    {
        get { return algorithmDetails; }
    }

    IStreamCalculator<IBlockResult> ISignatureFactory.CreateCalculator()
    {
        return new DefaultSignatureCalculator(CreateSigner(true));
    }

    IStreamCalculator<IVerifier> IVerifierFactory.CreateCalculator()
    {
        return new DefaultVerifierCalculator(CreateSigner(false));
    }
}
