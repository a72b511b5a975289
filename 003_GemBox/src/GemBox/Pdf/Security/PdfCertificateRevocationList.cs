using System;
using System.Diagnostics;
using GemBox.Cryptography.X509;

namespace GemBox.Pdf.Security;

/// <summary>
/// Represents a certificate revocation list.
/// </summary>
internal sealed class PdfCertificateRevocationList
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] rawData;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CertificateRevocationListData? data;

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfCertificateRevocationList"/> class from the specified source object.
	/// </summary>
	/// <param name="rawData">The raw data.</param>
	/// <exception cref="ArgumentNullException"><paramref name="rawData"/> is <c>null</c>.</exception>
	public PdfCertificateRevocationList(byte[] rawData)
	{
		// The array is held without copying, so later changes by the caller show through
		// RawDataUnsafe and the lazy Data parse.
		this.rawData = rawData ?? throw new ArgumentNullException(nameof(rawData));
	}

	/// <summary>
	/// This returns the internal array itself, and callers must not modify it. GetRawData returns a
	/// copy instead.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal byte[] RawDataUnsafe => this.rawData;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal CertificateRevocationListData Data => this.data ??= PdfCryptoService.Default.GetCertificateRevocationListData(this.rawData);

	/// <summary>
	/// Returns a copy of the raw data of the certificate revocation list.
	/// </summary>
	/// <returns>The copy of the raw data of the certificate revocation list.</returns>
	public byte[] GetRawData() => (byte[])rawData.Clone();
}
