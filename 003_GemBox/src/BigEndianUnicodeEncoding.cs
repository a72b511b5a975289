/*
 * Encodes UTF-16 big-endian text with a byte order mark through a single shared instance that
 * wraps UnicodeEncoding. The preamble bytes are cached once and are written before the encoded
 * text, counted in every byte size and skipped when decoding. AppendUnicodeChars decodes raw
 * big-endian byte pairs straight into a StringBuilder.
 */
using System;
using System.Text;

internal sealed class BigEndianUnicodeEncoding : CustomEncoding
{
    BigEndianUnicodeEncoding()
        : base(new UnicodeEncoding(true, true, false))
    {
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly BigEndianUnicodeEncoding Instance = new BigEndianUnicodeEncoding();

    /// <summary>
    /// Instance is declared first so it exists when this static initializer reads its inner
    /// encoding.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly byte[] preamble = Instance.InnerEncoding.GetPreamble();

    [System.Runtime.CompilerServices.SpecialName]
    private protected override bool IsSingleByte()
    {
        return false;
    }

    private protected override int GetMaxByteCountWithPreamble(int charCount)
    {
        return InnerEncoding.GetMaxByteCount(charCount) + preamble.Length;
    }

    private protected override int GetByteCountWithPreamble(ReadOnlySpan<char> chars)
    {
        return InnerEncoding.GetByteCount(chars.ToArray()) + preamble.Length;
    }

    private protected override int GetBytesWithPreamble(ReadOnlySpan<char> chars, byte[] bytes, int index)
    {
        preamble.CopyTo(bytes, index);
        // The returned count includes the preamble written at index.
        return InnerEncoding.GetBytes(chars.ToArray(), 0, chars.Length, bytes, index + preamble.Length) + preamble.Length;
    }

    private protected override string GetStringWithPreamble(byte[] bytes, int index, int count)
    {
        // The input is assumed to start with the preamble, which is skipped without checking; a
        // count equal to the preamble length yields an empty string.
        count -= preamble.Length;
        if (count == 0)
        {
            return string.Empty;
        }
        return InnerEncoding.GetString(bytes, index + preamble.Length, count);
    }

    public override string ToString()
    {
        return StringTable.GetLabel(-535535785);
    }

    internal static int AppendUnicodeChars(StringBuilder builder, ByteSegment segment)
    {
        for (int i = segment.Start; i < segment.End; i += 2)
        {
            // High byte first: bytes 0x00 and 0x41 give 'A'; the return value is the segment
            // length halved.
            builder.Append((char)((segment.Buffer[i] << 8) | segment.Buffer[i + 1]));
        }
        return segment.GetLength() >> 1;
    }
}
