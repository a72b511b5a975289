/*
 * Converts byte arrays to hexadecimal text and back. ToHexString sizes a builder for two
 * characters per byte and hands it to AppendHex, which writes each byte's high nibble and then its
 * low nibble. FromHexString folds each pair of characters into one byte.
 */
using System;
using System.Text;

internal static class ByteStringEncoder
{
    public static string ToHexString(this byte[] value)
    {
        var buffer = new StringBuilder(value.Length * 2);
        return AppendHex(value, buffer).ToString();
    }

    public static StringBuilder AppendHex(this byte[] value, StringBuilder sb)
    {
        Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898439247));

        foreach (var b in value)
        {
            // The high nibble comes first, so byte 0xA7 appends the character at position 10 and
            // then the one at position 7 of the resolved lookup string.
            sb.Append(ResourceStrings.ResolveString(1898180170)[b >> 4]);
            sb.Append(ResourceStrings.ResolveString(1898180170)[b & 0xF]);
        }

        return sb;
    }

    public static byte[] FromHexString(this string value)
    {
        var buffer = new byte[value.Length / 2];

        for (var i = 0; i < value.Length; i++)
        {
            var c = value[i];
            // Each character shifts the partial byte left four bits and then ORs in its own value.
            // For "1F", buffer[0] becomes 0x01 and then 0x1F.
            buffer[i >> 1] <<= 4;
            buffer[i >> 1] |= GetUndecodedByteFromCharacter(c);
        }

        return buffer;
    }

    private static byte GetUndecodedByteFromCharacter(char value)
    {
        // Upper- and lower-case letters are both accepted; any other character throws
        // ArgumentOutOfRangeException.
        if (value >= '0' && value <= '9')
            return (byte)(value - '0');
        if (value >= 'A' && value <= 'F')
            return (byte)(value - 'A' + 10);
        if (value >= 'a' && value <= 'f')
            return (byte)(value - 'a' + 10);
        throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898178327));
    }
}
