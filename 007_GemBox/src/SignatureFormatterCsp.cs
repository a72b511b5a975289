/// <summary>
/// Signs a precomputed hash with the key described by the stored CspParameters. It chooses RSA or
/// DSA by provider type and creates and disposes a provider on every call.
/// </summary>
internal sealed class SignatureFormatterCsp : KeyParameterBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Security.Cryptography.CspParameters cspParameters;

	internal SignatureFormatterCsp(System.Security.Cryptography.CspParameters parameters)
	{
		cspParameters = parameters;
	}

	public override byte[] Derive(byte[] hash, string hashAlgorithm, object state)
	{
		switch (cspParameters.ProviderType)
		{
		case 1:
		{
			using (System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider(cspParameters))
			{
				// Looks up the hash name in HashAlgorithms.OidMap; with no entry, the pooled
				// default goes to SignHash instead.
				return rsa.SignHash(hash, HashAlgorithms.OidMap.GetOidByName(hashAlgorithm)?.Value ?? StringPool.GetString(-1530270694));
			}
		}
		case 13:
		{
			using (System.Security.Cryptography.DSACryptoServiceProvider dsa = new System.Security.Cryptography.DSACryptoServiceProvider(cspParameters))
			{
				// This branch signs without using hashAlgorithm.
				return dsa.CreateSignature(hash);
			}
		}
		default:
			throw new System.NotSupportedException(StringPool.GetString(-1530271444));
		}
	}
}
