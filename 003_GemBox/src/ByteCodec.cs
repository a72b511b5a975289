/*
 * Formats bytes and integers as uppercase hexadecimal text. The output is either dump lines (an
 * address, sixteen hex columns and a printable-ASCII column) or fixed-width digit strings and
 * bracketed lists. HexDump builds a whole dump as one string, while WriteHexDumpRange encodes each
 * line as UTF-8, writes it to a stream and flushes it. WriteHexDump, DumpStream and
 * CopyStreamHexDump all funnel into WriteHexDumpRange; the last two first buffer a stream into
 * memory. Every digit is looked up in the shared HexChars table by a 4-bit nibble, which is
 * usually selected with a right shift taken from Shifts.
 */
using System;
using System.IO;

internal sealed class ByteCodec
{
    /// <summary>
    /// Private constructor keeps this all-static class from being instantiated from outside.
    /// </summary>
    private ByteCodec() { }

    /// <summary>
    /// Every lookup masks its index with 15, so only the first sixteen entries are ever reached.
    /// </summary>
    private static readonly char[] HexChars =
        {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', '\0', '\0'};

    /// <summary>
    /// Right-shift amounts for the sixteen nibbles of a 64-bit value, most significant first. A
    /// formatter wanting n digits starts at index 16 - n, so entries 14 and 15 (4 and 0) give the
    /// last two digits.
    /// </summary>
    private static readonly int[] Shifts = {60, 56, 52, 48, 44, 40, 36, 32, 28, 24, 20, 16, 12, 8, 4, 0};
    public static readonly string NewLine = Environment.NewLine;

    private static string ByteToHex(byte value)
    {
        var builder = new System.Text.StringBuilder();

        builder.Length = 0;
        for (var i = 0; i < 2; i++)
        {
            // The byte is promoted to int, and C# keeps only the low five bits of an int shift
            // count. So Shifts[6] = 36 acts as 4 and Shifts[7] = 32 acts as 0, giving the high
            // nibble then the low one: 0x3C yields "3C".
            builder.Append(HexChars[(value >> Shifts[i + 6]) & 15]);
        }

        return builder.ToString();
    }

    private static string LongToHex(long value)
    {
        var builder = new System.Text.StringBuilder();

        builder.Length = 0;
        for (var i = 0; i < 8; i++)
        {
            // Uses the last eight shifts (28 down to 0), so only the low 32 bits of the long are
            // printed; 0x1000000A0 prints as 000000A0.
            builder.Append(HexChars[(int) (value >> Shifts[i + Shifts.Length - 8]) & 15]);
        }

        return builder.ToString();
    }

    public static string HexDump(byte[] data, long offset, int index)
    {
        // Unlike WriteHexDumpRange, empty data is not special-cased here and always throws, since
        // no index passes the check.
        if (index < 0 || index >= data.Length)
        {
            throw new IndexOutOfRangeException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535807315), index, data.Length));
        }

        // Printed addresses start at offset + index, so the bytes can be labelled by their
        // position in a larger source.
        var address = offset + index;
        // This builder is never cleared, so every line accumulates into the single returned
        // string.
        var builder = new System.Text.StringBuilder(74);
        int position, count, charIndex, column;

        for (position = index; position < data.Length; position += 16)
        {
            // The last line may be short: with 20 bytes from index 0 the second line has count 4.
            // It prints 4 hex pairs, fills the other 12 columns with the padding label and shows
            // only 4 text characters.
            count = data.Length - position;
            if (count > 16)
                count = 16;

            builder.Append(LongToHex(address)).Append(' ');
            for (column = 0; column < 16; column++)
            {
                if (column < count)
                    builder.Append(ByteToHex(data[column + position]));
                else
                    builder.Append(StringTable.GetLabel(-535569822));

                builder.Append(' ');
            }

            for (charIndex = 0; charIndex < count; charIndex++)
            {
                // Only printable ASCII 32 to 126 is shown literally; control bytes, 127 and bytes
                // of 128 and above appear as '.'.
                if (data[charIndex + position] >= 32 && data[charIndex + position] < 127)
                    builder.Append((char) data[charIndex + position]);
                else
                    builder.Append('.');
            }

            builder.Append(NewLine);
            // Advances by the bytes actually shown, which is 16 on every line except possibly the
            // last.
            address += count;
        }

        return builder.ToString();
    }

    public static void WriteHexDump(byte[] data, long offset, Stream stream, int index)
    {
        // Dumps from index to the end of the array.
        WriteHexDumpRange(data, offset, stream, index, data.Length - index);
    }

    public static void DumpStream(Stream input, int index, int length)
    {
        using (var buffer = new MemoryStream())
        {
            // A length of -1 reads until ReadByte returns -1. Any other length reads at most that
            // many bytes and stops early at end of stream; zero or a negative length other than -1
            // reads nothing.
            if (length == -1)
            {
                for (var value = input.ReadByte(); value != -1; value = input.ReadByte())
                {
                    buffer.WriteByte((byte) value);
                }
            }
            else
            {
                var remaining = length;
                while (remaining-- > 0)
                {
                    var value = input.ReadByte();
                    if (value == -1)
                    {
                        break;
                    }

                    buffer.WriteByte((byte) value);
                }
            }

            var bytes = buffer.ToArray();
            // The index applies to the buffered bytes, not the stream, and addresses start at 0.
            // An index beyond what was read throws, unless nothing was read, in which case only
            // the empty-data message is written.
            WriteHexDumpRange(bytes, 0, Console.OpenStandardOutput(), index, bytes.Length);
        }
    }

    public static void WriteHexDumpRange(byte[] data, long offset, Stream stream, int index, int length)
    {
        // Empty data is handled before the index check, so here an empty array never throws
        // whatever index is passed.
        if (data.Length == 0)
        {
            var emptyBytes = System.Text.Encoding.UTF8.GetBytes(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535807233), NewLine));
            if (stream != null)
            {
                stream.Write(emptyBytes, 0, emptyBytes.Length);
                // Flush so that data is displayed as soon as it is generated.
                stream.Flush();
            }

            return;
        }

        if (index < 0 || index >= data.Length)
        {
            throw new IndexOutOfRangeException(string.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetLabel(-535807315), index, data.Length));
        }

        if (data.Length != 0)
        {
            var address = offset + index;
            var builder = new System.Text.StringBuilder(74);
            // Clamps the range to the array: 10 bytes with index 4 and length 100 dumps bytes 4 to
            // 9. A length of zero or below leaves end at or before index, so no lines are written.
            var end = Math.Min(data.Length, index + length);
            for (var position = index; position < end; position += 16)
            {
                var count = end - position;
                if (count > 16)
                {
                    count = 16;
                }

                builder.Append(LongToHex(address)).Append(' ');
                for (var column = 0; column < 16; column++)
                {
                    if (column < count)
                        builder.Append(ByteToHex(data[column + position]));
                    else
                        builder.Append(StringTable.GetLabel(-535569822));

                    builder.Append(' ');
                }

                for (var charIndex = 0; charIndex < count; charIndex++)
                {
                    if (data[charIndex + position] >= 32 && data[charIndex + position] < 127)
                        builder.Append((char) data[charIndex + position]);
                    else
                        builder.Append('.');
                }

                builder.Append(NewLine);
                // Each finished line is encoded and written on its own, and the builder is cleared
                // below so the next line starts empty. With a null stream the lines are still
                // formatted but discarded.
                var lineBytes = System.Text.Encoding.UTF8.GetBytes(builder.ToString());
                if (stream != null)
                {
                    stream.Write(lineBytes, 0, lineBytes.Length);
                    // Flush so that data is displayed as soon as it is generated.
                    stream.Flush();
                }

                builder.Length = 0;
                address += count;
            }
        }
    }

    public static void CopyStreamHexDump(Stream input, Stream output, int index, int length)
    {
        var buffer = new MemoryStream();
        // Same buffering rules as DumpStream, but the dump goes to the caller's stream with
        // addresses from 0.
        if (length == -1)
        {
            for (var value = input.ReadByte(); value != -1; value = input.ReadByte())
            {
                buffer.WriteByte((byte) value);
            }
        }
        else
        {
            var remaining = length;
            while (remaining-- > 0)
            {
                var value = input.ReadByte();
                if (value == -1)
                {
                    break;
                }

                buffer.WriteByte((byte) value);
            }
        }

        var bytes = buffer.ToArray();
        WriteHexDumpRange(bytes, 0, output, index, bytes.Length);
    }

    /* Converting values to character arrays. */
    public static char[] ToHex16(int value)
    {
        // Two bytes, so four digits after "0x". Negative ints are sign-extended to long first, so
        // -1 gives "0xFFFF".
        return ToHexChars(value, 2);
    }

    public static char[] ToHex8(int value)
    {
        return ToHexChars(value, 1);
    }

    public static char[] ToHex32(int value)
    {
        return ToHexChars(value, 4);
    }

    public static char[] ToHex64(long value)
    {
        return ToHexChars(value, 8);
    }

    private static char[] ToHexChars(long value, int byteCount)
    {
        // Room for "0x" plus two digits per byte: ToHex8 gets 4 chars and ToHex32 gets 10.
        var position = 2 + byteCount * 2;
        var result = new char[position];
        var remaining = value;

        do
        {
            // Digits fill from the end, lowest nibble first. The loop also writes one extra nibble
            // into index 1, which the 'x' below overwrites, and higher bits are dropped:
            // ToHex8(0x1AB) gives "0xAB".
            result[--position] = HexChars[(int) (remaining & 15L)];
            remaining >>= 4;
        } while (position > 1);

        result[0] = '0';
        result[1] = 'x';

        return result;
    }

    /* Converting values to strings. */
    public static string ToHexByte(byte value)
    {
        return ToHexString(value, 2);
    }

    public static string ToHexShort(short value)
    {
        // The short is sign-extended when widened, but only the low four digits print, so -2 gives
        // "FFFE"; there is no "0x" prefix, unlike ToHexChars.
        return ToHexString(value, 4);
    }

    public static string ToHexInt(int value)
    {
        return ToHexString(value, 8);
    }

    public static string ToHexLong(long value)
    {
        return ToHexString(value, 16);
    }

    public static string ToHexByteArray(byte[] values)
    {
        var builder = new System.Text.StringBuilder();

        builder.Append('[');
        for (var i = 0; i < values.Length; i++)
        {
            // The separator label goes only between items, so an empty array yields "[]".
            if (i > 0)
            {
                builder.Append(StringTable.GetLabel(-535621664));
            }

            builder.Append(ToHexByte(values[i]));
        }

        builder.Append(']');

        return builder.ToString();
    }

    public static string ToHexShortArray(short[] values)
    {
        var builder = new System.Text.StringBuilder();

        builder.Append('[');
        for (var i = 0; i < values.Length; i++)
        {
            if (i > 0)
            {
                builder.Append(StringTable.GetLabel(-535621664));
            }

            builder.Append(ToHexShort(values[i]));
        }

        builder.Append(']');

        return builder.ToString();
    }

    private static string ToHexString(long value, int digits)
    {
        var builder = new System.Text.StringBuilder(digits);
        for (var i = 0; i < digits; i++)
        {
            // Starting at Shifts[16 - digits] picks the lowest digits nibbles, most significant
            // first. digits must be 1 to 16; callers here pass 2, 4, 8 or 16.
            builder.Append(HexChars[(int) (value >> Shifts[i + (16 - digits)] & 15L)]);
        }

        return builder.ToString();
    }

    public static string FormatHexTable(byte[] data, int perLine)
    {
        var result = new System.Text.StringBuilder();
        // Decimal digit count of the length, from log10 plus just over one half, rounded. 9 bytes
        // gives round(1.454) = 1, 10 gives round(1.50000001) = 2 and 100 gives 3. The tiny excess
        // keeps an exact .5 away from Math.Round's round-half-to-even; empty data gives 0.
        var digits = data.Length == 0 ? 0 : (int) Math.Round(Math.Log(data.Length) / Math.Log(10) + 0.50000001);

        var format = new System.Text.StringBuilder();
        for (var i = 0; i < digits; i++)
        {
            format.Append('0');
        }

        // The zero-padded format is completed by a label after the digits, and the result is
        // reused for every row prefix.
        format.Append(StringTable.GetLabel(-535577902));

        // The prefix for index 0 is written before the loop; empty data instead gets a literal '0'
        // after it.
        result.Append(0.0.ToString(format.ToString(), System.Globalization.CultureInfo.InvariantCulture));
        if (data.Length == 0)
        {
            result.Append('0');
        }

        // column starts at -1 so byte 0 lands in column 0. When the counter reaches perLine, a new
        // row begins with '\n' and the zero-padded index, so with perLine 16 rows begin at bytes
        // 0, 16 and 32. Bytes after the first in a row are separated by the separator label, while
        // a row's first byte follows its prefix directly.
        var column = -1;
        for (var i = 0; i < data.Length; i++)
        {
            if (++column == perLine)
            {
                result.Append('\n');
                result.Append(((double) i).ToString(format.ToString(), System.Globalization.CultureInfo.InvariantCulture));
                column = 0;
            }
            else if (i > 0)
            {
                result.Append(StringTable.GetLabel(-535621664));
            }

            result.Append(ToHexByte(data[i]));
        }

        return result.ToString();
    }
}
