/// <summary>
/// One-call MD5, SHA-1 and SHA-256 digests of a whole byte array through the static HashData
/// methods, returning arrays of 16, 20 and 32 bytes.
/// </summary>
internal static class ByteUtils
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static byte[] ComputeMd5(byte[] data)
	{
		return System.Security.Cryptography.MD5.HashData(data);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static byte[] ComputeSha1(byte[] data)
	{
		return System.Security.Cryptography.SHA1.HashData(data);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public static byte[] ComputeSha256(byte[] data)
	{
		return System.Security.Cryptography.SHA256.HashData(data);
	}
}
