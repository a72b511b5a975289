/*
 * Hash algorithms, each tagged with a field name that matches its member name. MD5, SHA1 and
 * RIPEMD160 carry Obsolete attributes, so any code that references them gets a warning.
 */
using System;

internal enum HashAlgorithm2
{
	/// <summary>
	/// Unknown is the only member with a null field name.
	/// </summary>
	[FieldName(null, false)]
	Unknown,
	/// <summary>MD5.</summary>
	[FieldName("MD5", false)]
	[Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")]
	MD5,
	/// <summary>SHA-1.</summary>
	[FieldName("SHA1", false)]
	[Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")]
	SHA1,
	/// <summary>RIPEMD-160.</summary>
	[FieldName("RIPEMD160", false)]
	[Obsolete("RIPEMD160 has been superseded by the Secure Hash Algorithms SHA256 and SHA512. SHA256 and SHA512 offer better security and performance than RIPEMD160. Use RIPEMD160 only for compatibility with legacy applications and data.")]
	RIPEMD160,
	/// <summary>SHA-256.</summary>
	[FieldName("SHA256", false)]
	SHA256,
	/// <summary>SHA-384.</summary>
	[FieldName("SHA384", false)]
	SHA384,
	/// <summary>SHA-512.</summary>
	[FieldName("SHA512", false)]
	SHA512
}
