/*
 * Wraps a stream in Ascii85 text encoding: reading through Apply yields decoded bytes, and writing
 * through it stores encoded text. The decoder takes five characters in the range 33–117 per group
 * and turns each group into four bytes. It writes four zero bytes for a 'z' and stops at the
 * two-byte end marker. A final short group is padded so that it yields one byte fewer than its
 * character count. The encoder works the other way on groups of up to four input bytes and appends
 * the same end marker.
 */
using System.IO;

internal sealed class Ascii85Filter : StreamFilter
{
    internal Ascii85Filter(FilterSettings2 a, int b) : base(a, b)
    {
    }

    public override FilterKind FilterType => FilterKind.ASCII85Decode;

    /// <summary>
    /// Any mode other than Read or Write yields null.
    /// </summary>
    internal override Stream Apply(FileAccessMode a, Stream b, ExpressionBase c) => a switch
    {
        FileAccessMode.Read => new StreamFilter.LazyDecodeStream(b, new Ascii85Decoder()),
        FileAccessMode.Write => new StreamFilter.BufferedWriteStream(b, new Ascii85Encoder()),
        _ => null,
    };

    internal override bool SupportsDirection(FileAccessMode a) => true;

    private sealed class Ascii85Decoder : StreamFilter.IStreamDecoder
    {
        internal static readonly byte[] EndMarker = { 0x7e, 0x3e };

        public void Decode(Stream input, Stream output)
        {
            var b = new byte[5];

            int count = 0;
            int checkPos = 0;
            int next;
            // If input ends before the marker, the loop ends and the characters of an unfinished
            // group are never written.
            while ((next = input.ReadByte()) != -1)
            {
                var readByte = (byte)next;
                // This check runs before the byte is processed, so after the full marker one more
                // byte is read from input and dropped before the loop ends.
                if (checkPos == EndMarker.Length)
                {
                    break;
                }

                if (CharClass.brqt(readByte))
                {
                    continue;
                }

                // The marker test runs before the range test; the marker's second byte lies inside
                // 33–117, so it counts as marker only after the first byte has matched.
                if (readByte == EndMarker[checkPos])
                {
                    checkPos++;
                    if (checkPos == EndMarker.Length)
                    {
                        // A final group of one character cannot hold a byte, so it is rejected;
                        // two to four characters are padded with 255 and give count - 1 bytes,
                        // e.g. three characters give two bytes.
                        if (count == 1)
                        {
                            throw new foy(StringTable.GetLabel(-535439248), 33);
                        }

                        if (count > 1)
                        {
                            for (int index = count; index < 5; index++)
                            {
                                b[index] = 255;
                            }

                            DecodeGroup(b, count, output);
                            count = 0;
                        }
                    }
                    continue;
                }

                // Once the first marker byte has been seen, any byte other than the second marker
                // byte is an error.
                if (checkPos > 0)
                {
                    throw new foy(StringTable.GetLabel(-535439248), 33);
                }

                if (readByte is >= 33 and <= 117)
                {
                    b[count++] = readByte;
                }
                else if (readByte == 'z')
                {
                    // 'z' is accepted only between groups, never in the middle of one.
                    if (count > 0)
                    {
                        throw new foy(StringTable.GetLabel(-535439248), 33);
                    }

                    for (int index = 0; index < 4; index++)
                    {
                        output.WriteByte(0);
                    }
                }
                else
                {
                    throw new foy(StringTable.GetLabel(-535439248), 33);
                }

                if (count == 5)
                {
                    DecodeGroup(b, count, output);
                    count = 0;
                }
            }
        }

        private static void DecodeGroup(byte[] b, int j, Stream output)
        {
            byte[] bytes = new byte[4];

            // Each character is a base-85 digit, most significant first; 52200625, 614125, 7225
            // and 85 are 85^4 down to 85^1. Five '!' characters give 0, which is four zero bytes,
            // and j - 1 of the four big-endian bytes are written.
            uint d = ((b[0] - 33u) * 52200625u) + ((b[1] - 33u) * 614125u) + ((b[2] - 33u) * 7225u) + ((b[3] - 33u) * 85u) + (b[4] - 33u);
            bytes[0] = (byte)(d >> 24);
            bytes[1] = (byte)(d >> 16);
            bytes[2] = (byte)(d >> 8);
            bytes[3] = (byte)d;
            output.Write(bytes, 0, j - 1);
        }
    }

    private sealed class Ascii85Encoder : StreamFilter.IStreamEncoder
    {
        public void Encode(Stream input, Stream output)
        {
            var b = new byte[4];

            int j;
            while ((j = input.Read(b, 0, 4)) > 0)
            {
                EncodeGroup(b, j, output);
            }

            output.Write(Ascii85Decoder.EndMarker, 0, Ascii85Decoder.EndMarker.Length);
        }

        private static void EncodeGroup(byte[] b, int j, Stream output)
        {
            // A short final group is padded with zeros and only j + 1 of its five characters are
            // written, e.g. j = 1 writes two characters.
            if (j < 4)
            {
                for (int index = j; index < 4; index++)
                {
                    b[index] = 0;
                }
            }

            uint d = ((uint)b[0] << 24) + ((uint)b[1] << 16) + ((uint)b[2] << 8) + b[3];
            // Only a full group of four zero bytes becomes 'z'; a shorter all-zero group still
            // gets its characters.
            if (d == 0 && j == 4)
            {
                output.Write(new byte[1] { (byte)'z' }, 0, 1);
                return;
            }

            var bytes = new byte[5];
            // Repeated division gives the base-85 digits from least to most significant, each
            // offset by 33; bytes 0,0,0,1 give d = 1 and the characters 33,33,33,33,34.
            bytes[4] = (byte)((d % 85) + 33);
            d /= 85;
            bytes[3] = (byte)((d % 85) + 33);
            d /= 85;
            bytes[2] = (byte)((d % 85) + 33);
            d /= 85;
            bytes[1] = (byte)((d % 85) + 33);
            d /= 85;
            bytes[0] = (byte)(d + 33);
            output.Write(bytes, 0, j + 1);
        }
    }
}
