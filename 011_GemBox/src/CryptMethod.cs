/// <summary>
/// Encryption methods. Unknown is zero and the default, and it is distinct from None, which is one.
/// </summary>
internal enum CryptMethod
{
	[CMapInfo(null, false)]
	Unknown = 0,
	None = 1,
	V2 = 2,
	AESV2 = 3,
	AESV3 = 4,
}
