using System;

namespace GemBox.Pdf.Security;

/// <summary>
/// Defines hash algorithms.
/// </summary>
public enum PdfHashAlgorithm
{
	/// <summary>
	/// A hash function is unknown.
	/// </summary>
	[FieldName(null, false)]
	Unknown = 0,

	/// <summary>
	/// The MD5 hash function.
	/// </summary>
	[Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")]
	[FieldName("MD5", false)]
	MD5 = 1,

	/// <summary>
	/// The SHA-1 hash function.
	/// </summary>
	[Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")]
	[FieldName("SHA1", false)]
	SHA1 = 2,

	/// <summary>
	/// The RIPEMD-160 hash function.
	/// </summary>
	[Obsolete("RIPEMD160 has been superseded by the Secure Hash Algorithms SHA256 and SHA512. SHA256 and SHA512 offer better security and performance than RIPEMD160. Use RIPEMD160 only for compatibility with legacy applications and data.")]
	[FieldName("RIPEMD160", false)]
	RIPEMD160 = 3,

	/// <summary>
	/// The SHA-256 hash function.
	/// </summary>
	[FieldName("SHA256", false)]
	SHA256 = 4,

	/// <summary>
	/// The SHA-384 hash function.
	/// </summary>
	[FieldName("SHA384", false)]
	SHA384 = 5,

	/// <summary>
	/// The SHA-512 hash function.
	/// </summary>
	[FieldName("SHA512", false)]
	SHA512 = 6,
}
