/*
 * Fixed byte signatures, each returned as a read-only span so callers cannot change the bytes,
 * plus a prefix test for matching them against data.
 */
using System;

internal static class MarkerSignatures
{
    public static System.ReadOnlySpan<byte> JfifIdentifier()
    {
        return new byte[] { (byte)'J', ((byte)'F'), ((byte)'I'), ((byte)'F'), (byte)'\0' };
    }

    public static System.ReadOnlySpan<byte> IccProfileName()
    {
        return new byte[] { 73, 67, 67, 95, 80, 82, 79, 70, 73, 76, 69, 0 };
    }

    public static System.ReadOnlySpan<byte> PhotoshopSignature()
    {
        return new byte[] { 80, 104, 111, 116, 111, 115, 104, 111, 112, 32, 51, 46, 48, 0 };
    }

    public static System.ReadOnlySpan<byte> EightBimSignature()
    {
        return new byte[] { 56, 66, 73, 77 };
    }

    public static System.ReadOnlySpan<byte> SpacerBytes()
    {
        return new byte[] { 4, 4 };
    }

    public static System.ReadOnlySpan<byte> ExifHeader()
    {
        return new byte[] { 69, 120, 105, 102, 0, 0 };
    }

    public static System.ReadOnlySpan<byte> XapNamespaceUri()
    {
        return new byte[] { 104, 116, 116, 112, 58, 47, 47, 110, 115, 46, 97, 100, 111, 98, 101, 46, 99, 111, 109, 47, 120, 97, 112, 47, 49, 46, 48, 47, 0 };
    }

    public static System.ReadOnlySpan<byte> AdobeSignature()
    {
        return new byte[] { 65, 100, 111, 98, 101 };
    }

    /// <summary>
    /// True when a begins with every byte of b. A shorter a gives false, and an empty b matches any
    /// a. Example: a = {1,2,3} and b = {1,2} give true, while a = {1} and b = {1,2} give false. A
    /// trailing zero byte in a signature, as in JfifIdentifier, is part of the match.
    /// </summary>
    public static bool StartsWith(System.ReadOnlySpan<byte> a, System.ReadOnlySpan<byte> b)
    {
        return a.Length >= b.Length && a.Slice(0, b.Length).SequenceEqual(b);
    }
}
