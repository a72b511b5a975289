/*
 * Adapts a SignerFactory, key, algorithm name and parameters to BouncyCastle's ISignatureFactory
 * and IVerifierFactory. The algorithm identifier is computed once in the constructor and returned
 * as AlgorithmDetails by both interfaces. Each CreateCalculator call builds a fresh signer, set
 * either for signing or for verifying, and wraps it in the matching default calculator.
 */
using System.Diagnostics;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;

internal sealed class SignatureCalculatorFactory : ISignatureFactory, IVerifierFactory
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly SignerFactory signerFactory;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AsymmetricKeyParameter key;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string algorithm;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object parameters;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly AlgorithmIdentifier algorithmIdentifier;

    public SignatureCalculatorFactory(SignerFactory signerFactory, AsymmetricKeyParameter key, string algorithm, object parameters)
    {
        this.signerFactory = signerFactory;
        this.key = key;
        this.algorithm = algorithm;
        this.parameters = parameters;
        this.algorithmIdentifier = SignatureAlgorithmHelper.awhd(signerFactory, key, algorithm, parameters);
    }

    private ISigner CreateSigner(bool forSigning)
    {
        // The stored identifier passes through awhg before reaching aqcz, together with the fields
        // captured at construction.
        return this.signerFactory.aqcz(forSigning, this.key, this.algorithm, this.parameters, SignatureAlgorithmHelper.awhg(this.algorithmIdentifier));
    }

    /// <summary>
    /// These members are implemented explicitly, so callers reach them only through an
    /// ISignatureFactory or IVerifierFactory reference.
    /// </summary>
    object ISignatureFactory.AlgorithmDetails
    {
        get
        {
            return this.algorithmIdentifier;
        }
    }

    object IVerifierFactory.AlgorithmDetails
    {
        get
        {
            return this.algorithmIdentifier;
        }
    }

    IStreamCalculator<IBlockResult> ISignatureFactory.CreateCalculator()
    {
        return new DefaultSignatureCalculator(this.CreateSigner(true));
    }

    IStreamCalculator<IVerifier> IVerifierFactory.CreateCalculator()
    {
        return new DefaultVerifierCalculator(this.CreateSigner(false));
    }
}
