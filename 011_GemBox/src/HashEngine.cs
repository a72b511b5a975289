#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.
#pragma warning disable RCS0056 // A line is too long.

using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using GemBox.Presentation;

internal sealed class HashEngine
{
    private int keySize = 128;
    private int hashSize = 20;

    public HashEngine() { }

    /// <summary>
    /// Builds 64-byte pads by XORing the key bytes with 0x36, then 0x5c. Bytes past the input
    /// length take the pad constant alone, and input bytes beyond 64 are ignored.
    /// </summary>
    public byte[] ComputeKeyedDigest(byte[] input)
    {
        var ipad = new byte[64];
        int i;
        for (i = 0; i < ipad.Length; i++)
            ipad[i] = i < input.Length ? (byte)(0x36 ^ input[i]) : (byte)(0x36 ^ 0x00);

        byte[] hash = Digests.ComputeSha1(ipad);

        // With hashSize 20 and keySize 128, 20 > 16 holds, so the inner-pad digest alone is
        // returned.
        if (this.hashSize > this.keySize / 8)
            return hash;

        for (i = 0; i < ipad.Length; i++)
            ipad[i] = i < input.Length ? (byte)(0x5c ^ input[i]) : (byte)(0x5c ^ 0x00);

        byte[] hash2 = Digests.ComputeSha1(ipad);
        var newInput = new byte[hash.Length + hash2.Length];

        Array.Copy(hash, 0, newInput, 0, hash.Length);
        Array.Copy(hash, 0, newInput, hash.Length, hash2.Length);

        return newInput;
    }

    public static byte[] ComputeKeyedHash(byte[] input, string password)
    {
        return Digests.ComputeSha1(BuildKeyedInput(input, password));
    }

    /// <summary>
    /// The password is appended as UTF-16LE bytes after the input. For example, an 8-byte input and
    /// "ab" give 8 + 4 = 12 bytes.
    /// </summary>
    public static byte[] BuildKeyedInput(byte[] input, string password)
    {
        byte[] passwordBuffer = Encoding.Unicode.GetBytes(password);
        byte[] temp = new byte[input.Length + passwordBuffer.Length];

        Array.Copy(input, temp, input.Length);
        Array.Copy(passwordBuffer, 0, temp, input.Length, passwordBuffer.Length);

        return temp;
    }
    /// <summary>
    /// The 4-byte little-endian-platform integer goes first, then input2. The 24-byte buffer fits a
    /// 20-byte digest, and a longer input2 throws.
    /// </summary>
    public static byte[] ComputeKeyedHash(int i, byte[] input2)
    {
        byte[] temp = new byte[24];

        Array.Copy(BitConverter.GetBytes(i), temp, 4);
        Array.Copy(input2, 0, temp, 4, input2.Length);

        return Digests.ComputeSha1(temp);
    }

    /// <summary>
    /// Same as the other overload with the integer placed after input2. input2 must be at most 20
    /// bytes.
    /// </summary>
    public static byte[] ComputeKeyedHash(byte[] input2, int i)
    {
        byte[] temp = new byte[24];

        Array.Copy(input2, temp, input2.Length);
        Array.Copy(BitConverter.GetBytes(i), 0, temp, input2.Length, 4);

        return Digests.ComputeSha1(temp);
    }
}
