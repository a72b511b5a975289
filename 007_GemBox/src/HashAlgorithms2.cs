/*
 * Three helpers turn a byte array into its MD5, SHA-1 or SHA-256 digest. Each creates and disposes
 * its own hash object per call, so no hasher state is shared between calls.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

internal static class HashAlgorithms2
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static byte[] ComputeMd5Hash(byte[] data)
    {
        using MD5 md5 = MD5.Create();
        // Returns a new 16-byte array; the SHA-1 and SHA-256 helpers below return 20 and 32 bytes.
        return md5.ComputeHash(data);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static byte[] ComputeSha1Hash(byte[] data)
    {
        using SHA1 sha1 = SHA1.Create();
        return sha1.ComputeHash(data);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static byte[] ComputeSha256Hash(byte[] data)
    {
        using SHA256 sha256 = SHA256.Create();
        return sha256.ComputeHash(data);
    }
}
