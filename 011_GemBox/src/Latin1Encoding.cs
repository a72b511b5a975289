/*
 * Single-byte encoding in which each char maps to the byte with the same numeric value, exposed as
 * one shared Instance because the constructor is private. Byte counts equal char counts in both
 * directions.
 */
using System;

internal sealed class Latin1Encoding : EncodingBase
{
    private Latin1Encoding()
    {

    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly Latin1Encoding Instance = new Latin1Encoding();

    private protected override bool IsSingleByte
    { get => true; }

    private protected override int GetMaxByteCount(int charCount)
    {
        return charCount;
    }

    private protected override int CountBytes(ReadOnlySpan<char> chars)
    {
        return chars.Length;
    }

    private protected override int EncodeChars(ReadOnlySpan<char> chars,
        byte[] bytes, int byteIndex)
    {
        for (int i = 0; i < chars.Length; i++)
        {
            char ch = chars[i];

            // Chars above 255 are passed to EncodingExtensions.ReserveChars with their index; if
            // that call returns, the cast below keeps only the low 8 bits.
            if (ch > 255)
            {
                EncodingExtensions.ReserveChars(this, '\0', ch, i);
            }

            bytes[byteIndex + i] = (byte)ch;
        }

        return chars.Length;
    }

    private protected override string DecodeString(byte[] bytes, int index, int count)
    {
        if (count==0)
         return string.Empty;

        // Decoding cannot fail: each byte value from 0 to 255 becomes the char with the same code,
        // read from bytes starting at index.
        char[] chars = new char[count];

        for (int i = 0; i < chars.Length; i++)
        {
            chars[i] = (char)bytes[i+index];
        }

        return new string(chars);
    }


    public override string ToString()
    {
        return StringTable.GetString(-1061138341);
    }
}
