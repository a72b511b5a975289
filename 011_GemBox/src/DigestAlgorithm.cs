/*
 * Lists hash algorithms together with their CMapInfo names. Unknown is zero and carries a null
 * name.
 */
using System;

internal enum DigestAlgorithm
{
	[CMapInfo(null, false)]
	Unknown = 0,
	/// <summary>
	/// Obsolete makes any reference to MD5, SHA1 or RIPEMD160 in code a compiler warning; values
	/// met at runtime still convert to these members.
	/// </summary>
	[Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")]
	[CMapInfo("MD5", false)]
	MD5 = 1,
	[Obsolete("The use of MD5 and SHA1 is deprecated with PDF 2.0.")]
	[CMapInfo("SHA1", false)]
	SHA1 = 2,
	[Obsolete("RIPEMD160 has been superseded by the Secure Hash Algorithms SHA256 and SHA512. SHA256 and SHA512 offer better security and performance than RIPEMD160. Use RIPEMD160 only for compatibility with legacy applications and data.")]
	[CMapInfo("RIPEMD160", false)]
	RIPEMD160 = 3,
	[CMapInfo("SHA256", false)]
	SHA256 = 4,
	[CMapInfo("SHA384", false)]
	SHA384 = 5,
	[CMapInfo("SHA512", false)]
	SHA512 = 6,
}
