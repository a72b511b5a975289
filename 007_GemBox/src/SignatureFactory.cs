/*
 * Adapts a key pair to BouncyCastle's signature and verifier factory interfaces. The
 * AlgorithmIdentifier is built once in the constructor and reported by both interfaces. Each
 * CreateCalculator call creates a fresh signer from the key pair, initialised for signing or for
 * verifying, and passes it the signature name derived from that identifier.
 */
using System.Diagnostics;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;

internal sealed class SignatureFactory : ISignatureFactory, IVerifierFactory
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Pkcs12KeyPair keyPair;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly AsymmetricKeyParameter key;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string hashAlgorithm;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object parameters;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly AlgorithmIdentifier algorithmIdentifier;

	public SignatureFactory(Pkcs12KeyPair keyPair, AsymmetricKeyParameter key, string hashAlgorithm, object parameters)
	{
		this.keyPair = keyPair;
		this.key = key;
		this.hashAlgorithm = hashAlgorithm;
		this.parameters = parameters;
		algorithmIdentifier = AlgorithmIdentifiers.CreateAlgorithmIdentifier(keyPair, key, hashAlgorithm, parameters);
	}

	private ISigner CreateSigner(bool forSigning)
	{
		// Because the name comes from the stored identifier, the signer and the reported
		// AlgorithmDetails describe the same scheme, including the hash inside PSS parameters.
		return keyPair.CreateSigner(forSigning, key, hashAlgorithm, parameters, AlgorithmIdentifiers.GetSignatureName(algorithmIdentifier));
	}

	object ISignatureFactory.AlgorithmDetails => algorithmIdentifier;

	object IVerifierFactory.AlgorithmDetails => algorithmIdentifier;

	IStreamCalculator<IBlockResult> ISignatureFactory.CreateCalculator()
	{
		return new DefaultSignatureCalculator(CreateSigner(true));
	}

	IStreamCalculator<IVerifier> IVerifierFactory.CreateCalculator()
	{
		return new DefaultVerifierCalculator(CreateSigner(false));
	}
}
