/*
 * Implements the PDF ASCII85Decode filter: CreateStream wraps the given stream in a DecodingStream
 * driven by Ascii85Decoder for reading, or in an EncodingStream driven by Ascii85Encoder for
 * writing. The decoder reads one byte at a time and skips bytes that TextCharacters.IsSpecialChar
 * flags. It collects digits into groups of five, which DecodeGroup turns into four bytes, and it
 * stops at the '~>' marker after flushing any short final group. The encoder turns each read of up
 * to four bytes into five digits, or 'z' for a full zero group, and finishes with the same
 * EndMarker.
 */
using System.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

internal sealed class Ascii85Filter : PdfFilter
{
    internal Ascii85Filter(PdfFilterCollection collection, int index) : base(collection, index)
    {
    }

    sealed class Ascii85Decoder : IDecoder
    {
        // End-of-data marker '~>'.
        internal static readonly byte[] EndMarker = new byte[] { 126, 62 };

        /// <summary>
        /// i counts the digits held in arrSrc and j counts how much of the end marker has been
        /// matched; both start at zero on every call.
        /// </summary>
        public void Decode(Stream source, Stream destination)
        {
            int i;
            int j;
            byte[] arrSrc = new byte[5];

            i = 0;
            j = 0;

            int value = 0;
            while ((value = source.ReadByte()) != -1)
            {
                byte b = (byte)value;

                // EOF is reached - end of '~>' chars.
                if (j == EndMarker.Length)
                    break;

                if (TextCharacters.IsSpecialChar(b))
                    continue;

                // A '~' must be followed by '>' with only skipped bytes between them; any other
                // byte after a partial marker is rejected below.
                if (b == EndMarker[j])
                {
                    j = j + 1;

                    if (j == EndMarker.Length)
                    {
                        // A final group of one digit cannot carry a byte, so it is rejected. Two
                        // to four digits are padded with 255 and yield one byte fewer than their
                        // digit count; for example, three digits give two bytes.
                        if (i == 1)
                            throw new InvalidPdfFilterEncodedDataException(ResourceStrings.ResolveString(1898147920), 33);
                        else if (i > 1)
                        {
                            for (int index = i; index < 5; index++)
                                arrSrc[index] = 255;
                            DecodeGroup(arrSrc, i, destination);
                            i = 0;
                        }
                    }

                    continue;
                }
                else
                {
                    if (j > 0)
                        throw new InvalidPdfFilterEncodedDataException(ResourceStrings.ResolveString(1898147920), 33);
                }

                // Digits run from '!' (33) to 'u' (117), and each is worth its code minus 33.
                if (b >= 33 && b <= 117)
                {
                    arrSrc[i++] = b;
                }
                else if (b == 122) // z
                {
                    // 'z' stands for four zero bytes and is accepted only between groups, never
                    // inside a partly filled one.
                    if (i > 0)
                        throw new InvalidPdfFilterEncodedDataException(ResourceStrings.ResolveString(1898147920), 33);

                    for (int index = 0; index < 4; index++)
                        destination.WriteByte(0);
                }
                else
                    throw new InvalidPdfFilterEncodedDataException(ResourceStrings.ResolveString(1898147920), 33);

                if (i == 5)
                {
                    DecodeGroup(arrSrc, i, destination);
                    i = 0;
                }
            }
        }

        /// <summary>
        /// The weights are 85^4, 85^3, 85^2, 85 and 1. The value is laid out big-endian and only
        /// count minus one bytes are written, so a full group gives four bytes and '!!!!!' gives
        /// four zeros.
        /// </summary>
        static void DecodeGroup(byte[] group, int count, Stream output)
        {
            var bytes = new byte[4];

            uint num =
                (group[0] - 33u) * 52200625u +
                (group[1] - 33u) * 614125u +
                (group[2] - 33u) * 7225u +
                (group[3] - 33u) * 85u +
                (group[4] - 33u);

            bytes[0] = unchecked((byte)(num >> 24));
            bytes[1] = unchecked((byte)(num >> 16));
            bytes[2] = unchecked((byte)(num >> 8));
            bytes[3] = unchecked((byte)num);

            output.Write(bytes, 0, count - 1);
        }
    }

    sealed class Ascii85Encoder : IEncoder
    {
        /// <summary>
        /// Each Read result of up to four bytes is encoded as one group, and the end marker is
        /// written once the source is exhausted.
        /// </summary>
        public void __na562eecd0d84d987fb4a83cb(Stream source, Stream destination)
        {
            var readBuffer = new byte[4];
            int num = 0;

            while ((num = source.Read(readBuffer, 0, 4)) > 0)
            {
                EncodeGroup(readBuffer, num, destination);
            }

            destination.Write(Ascii85Decoder.EndMarker, 0, Ascii85Decoder.EndMarker.Length);
        }

        /// <summary>
        /// The buffer is reused between reads, so unused positions are zeroed first. Digits are
        /// produced least significant first, from bytes[4] down to bytes[0], and count plus one of
        /// them are written. For example, a single zero byte with count 1 gives "!!" rather than
        /// 'z', because 'z' needs a full group.
        /// </summary>
        static void EncodeGroup(byte[] group, int count, Stream output)
        {
            for (int i = count; i < 4; i++)
                group[i] = 0;

            uint num =
                ((uint)group[0] << 24) +
                ((uint)group[1] << 16) +
                ((uint)group[2] << 8) +
                group[3];

            if (num == 0u && count == 4)
            {
                //Write 'z' char.
                output.Write(new byte[] { 122 }, 0, 1);
            }
            else
            {
                var bytes = new byte[5];
                bytes[4] = unchecked((byte)(num % 85u + 33u));
                num = num / 85u;
                bytes[3] = unchecked((byte)(num % 85u + 33u));
                num = num / 85u;
                bytes[2] = unchecked((byte)(num % 85u + 33u));
                num = num / 85u;
                bytes[1] = unchecked((byte)(num % 85u + 33u));
                num = num / 85u;
                // The top digit needs no remainder because a 32-bit value divided by 85^4 is at
                // most 82.
                bytes[0] = unchecked((byte)(num + 33u));

                output.Write(bytes, 0, count + 1);
            }
        }
    }

    public override PdfFilterType FilterType => PdfFilterType.ASCII85Decode;

    internal override Stream CreateStream(PdfStreamDataMode mode, Stream stream, PdfStream pdfStream)
    {
        // Modes other than Read and Write get no stream.
        return mode switch
        {
            PdfStreamDataMode.Read => new DecodingStream(stream, new Ascii85Decoder()),
            PdfStreamDataMode.Write => new EncodingStream(stream, new Ascii85Encoder()),
            _ => null,
        };
    }

    internal override bool SupportsDataMode(PdfStreamDataMode mode)
    {
        return true;
    }
}
