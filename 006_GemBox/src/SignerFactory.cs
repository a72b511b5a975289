/*
 * Supplies BouncyCastle signature and verifier calculators for one key, algorithm name and
 * parameter object. The algorithm identifier is built once in the constructor and returned as
 * AlgorithmDetails by both interfaces. Each CreateCalculator call makes a fresh ISigner from the
 * provider, set for signing inside DefaultSignatureCalculator or for verifying inside
 * DefaultVerifierCalculator.
 */
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;

internal sealed class SignerFactory : ISignatureFactory, IVerifierFactory
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly AlgorithmIdentifier algorithmDetails;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly AsymmetricKeyParameter key;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly string algorithm;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly object parameters;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ahv provider;

    public SignerFactory(ahv provider, AsymmetricKeyParameter key, string algorithm, object parameters)
    {
        this.provider = provider;
        this.key = key;
        this.algorithm = algorithm;
        this.parameters = parameters;

        this.algorithmDetails = ipu.bxqt(provider, key, algorithm, parameters);
    }

    private ISigner CreateSigner(bool forSigning)
    {
        // Each call passes the same stored values plus a value derived from the identifier, so
        // signers made for signing and for verifying share one configuration.
        return this.provider.uao(forSigning, this.key, this.algorithm, this.parameters, ipu.bxqw(this.algorithmDetails));
    }


    object ISignatureFactory.AlgorithmDetails => this.algorithmDetails;

    object IVerifierFactory.AlgorithmDetails => this.algorithmDetails;

    /// <summary>
    /// Reachable only through the interfaces, since both CreateCalculator members are explicit
    /// implementations.
    /// </summary>
    IStreamCalculator<IBlockResult> ISignatureFactory.CreateCalculator()
    {
        return new DefaultSignatureCalculator(CreateSigner(true));
    }

    IStreamCalculator<IVerifier> IVerifierFactory.CreateCalculator()
    {
        return new DefaultVerifierCalculator(CreateSigner(false));
    }
}
