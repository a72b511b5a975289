/*
 * Thin wrappers over the one-shot static HashData methods of .NET's MD5, SHA1 and SHA256 classes,
 * each returning a new digest array of 16, 20 or 32 bytes. The attributes ask the JIT to inline
 * them into callers.
 */
using System.Security.Cryptography;
internal static class Digests
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static byte[] ComputeMd5(byte[] data)
    {
        return MD5.HashData(data);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static byte[] ComputeSha1(byte[] data)
    {
        return SHA1.HashData(data);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static byte[] ComputeSha256(byte[] data)
    {
        return SHA256.HashData(data);
    }
}
