/*
 * Maps algorithm names to PdfHashAlgorithm values, and serves as a composite crypto provider over
 * a set of providers. CertificateInterop is a shared instance built over CryptoProvider.acdi. The
 * base class gets its exception from CreateUnavailableException, which wraps the providers in a
 * FatalException.
 */
using System;
using System.Collections.Generic;
using GemBox.Pdf.Security;

internal sealed class HashAlgorithmRegistry : CryptoProvider.CompositeProvider2
{
	internal HashAlgorithmRegistry(CryptoProvider[] providers) : base(providers)
	{
	}

	/// <summary>
	/// Lookup is ordinal, so case must match exactly.
	/// </summary>
	private static readonly Dictionary<string, PdfHashAlgorithm> algorithms = new Dictionary<string, PdfHashAlgorithm>(StringComparer.Ordinal)
	{
		{ ResourceStrings.ResolveString(1898328201), PdfHashAlgorithm.MD5 },
		{ ResourceStrings.ResolveString(1898328285), PdfHashAlgorithm.SHA1 },
		{ ResourceStrings.ResolveString(1898328242), PdfHashAlgorithm.RIPEMD160 },
		{ ResourceStrings.ResolveString(1898328265), PdfHashAlgorithm.SHA256 },
		{ ResourceStrings.ResolveString(1898328302), PdfHashAlgorithm.SHA384 },
		{ ResourceStrings.ResolveString(1898328339), PdfHashAlgorithm.SHA512 }
	};

	public static readonly CryptoProvider CertificateInterop = new HashAlgorithmRegistry(CryptoProvider.acdi);

	protected override Exception CreateUnavailableException(CryptoProvider[] providers)
	{
		return new FatalException(providers);
	}

	public static PdfHashAlgorithm ParseHashAlgorithm(string name)
	{
		PdfHashAlgorithm algorithm;
		// Null and unrecognised names both yield Unknown instead of throwing.
		if (name == null || !algorithms.TryGetValue(name, out algorithm))
		{
			return PdfHashAlgorithm.Unknown;
		}
		return algorithm;
	}
}
