/*
 * Signs a precomputed hash with a key held by the CryptoAPI provider that CspParameters describes.
 * Provider type 1 signs with RSA, resolving the hash algorithm name through
 * BinaryText.ContentTypes.aufk with a resource-string fallback. Type 13 signs with DSA, and any
 * other type throws NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;

internal sealed class CspSigner : KeyParameterBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CspParameters cspParameters;

	internal CspSigner(CspParameters cspParameters)
	{
		this.cspParameters = cspParameters;
	}

	public override byte[] Transform(byte[] hash, string hashAlgorithm, object state)
	{
		switch (cspParameters.ProviderType)
		{
			case 1:
				// Each call opens a fresh provider bound to the same parameters and disposes it
				// after signing.
				using (var rsa = new RSACryptoServiceProvider(cspParameters))
					return rsa.SignHash(hash, BinaryText.ContentTypes.aufk(hashAlgorithm)?.Value ?? ResourceStrings.ResolveString(1898328285));

			case 13:
				using (var dsa = new DSACryptoServiceProvider(cspParameters))
					return dsa.CreateSignature(hash);

			default:
				throw new NotSupportedException(ResourceStrings.ResolveString(1898329567));
		}
	}
}
