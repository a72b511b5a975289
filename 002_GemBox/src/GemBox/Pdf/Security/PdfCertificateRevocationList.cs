using System;
using System.Diagnostics;

namespace GemBox.Pdf.Security
{
	/// <summary>
	/// Represents a signed X509 Certificate Revocation List.
	/// </summary>
	public sealed class PdfCertificateRevocationList
	{
		/// <summary>
		/// Kept as given, with no copy, so changes the caller makes to the array later show through
		/// GetRawBytes.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly byte[] _source;

		/// <summary>
		/// Parsed on first use by GetRevocationHandle and cached afterwards.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private BinaryPayload? _sink;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCertificateRevocationList"/> class with the specified CRL.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="rawData"/> is <see langword="null"/>.</exception>
		public PdfCertificateRevocationList(byte[] rawData)
		{
			// The string passed is used as the exception's parameter name, so it shows up as
			// ParamName instead of "rawData".
			_source = rawData ?? throw new ArgumentNullException("The raw data cannot be null.");
		}

		internal byte[] GetRawBytes()
		{
			return _source;
		}

		internal BinaryPayload GetRevocationHandle()
		{
			return _sink ??= HashAlgorithmRegistry.CertificateInterop.ParseCrl(_source);
		}

		internal string GetIssuerName() => BinaryText.ToHex(GetRevocationHandle().GetBytes());

		/// <summary>
		/// Returns the raw data for this instance.
		/// </summary>
		/// <returns>The raw data for this instance.</returns>
		public byte[] GetRawData() => (byte[])_source.Clone();
	}
}
