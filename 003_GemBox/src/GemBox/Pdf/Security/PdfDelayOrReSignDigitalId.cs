/*
 * Supports delayed signing or re-signing: SignHash records the hash it is given and returns the
 * stored Signature, or, while none is set, a zero-filled array of the CMS signature length for the
 * certificate's public key size. IsDelaySign stays true until Signature is assigned.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Pdf.Security;

internal sealed class PdfDelayOrReSignDigitalId : PdfDigitalId
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[]? hash;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[]? signature;

	public PdfDelayOrReSignDigitalId(PdfCertificate certificate)
		: base(certificate ?? throw new ArgumentNullException(nameof(certificate)))
	{
	}

	public byte[]? Hash
	{
		get => (byte[]?)this.hash?.Clone();
		internal set => this.hash = value;
	}

	public byte[]? Signature
	{
		get => (byte[]?)this.signature?.Clone();
		// The setter stores a copy, so later changes to the caller's array don't alter what
		// SignHash returns.
		[param: DisallowNull] set => this.signature = (byte[])(value ?? throw new ArgumentNullException(nameof(value))).Clone();
	}

	internal override bool IsDelaySign => this.signature == null;

	private protected override byte[] SignHash(byte[] hash, string? hashAlgorithm, object? rsaSignaturePadding)
	{
		this.Hash = hash;

		return this.signature ?? new byte[this.Certificate!.Data.GetCmsSignatureValueLength(this.Certificate!.PublicKeySize)];
	}
}
