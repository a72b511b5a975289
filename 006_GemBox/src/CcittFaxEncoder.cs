/*
 * Wraps an already CCITT-compressed 1-bit fax strip in a single-image TIFF written to the stream
 * from awcq(). EncodeFaxImage chooses Group 3 or Group 4 from awcp().amlv() and sets up a
 * TiffImageEncoder to match. It writes the header, two zero words and the raw strip, then builds
 * the directory entries that describe that strip and writes them after it. The directory's
 * position is only known at that point, so its offset is patched into the header last by seeking
 * back.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class CcittFaxEncoder : ContentStream
{
    public CcittFaxEncoder(System.IO.Stream stream, int bufferSize) : base(new DecoderOptions(stream, ImageFormat2.Tiff, bufferSize, false))
    {
    }

    public void EncodeFaxImage(bool twoDimensional, bool eolPadding, int width, int height, bool blackIsZero, int badFaxLines, System.IO.Stream data, bool hasResolution, double horizontalResolution, double verticalResolution, ArrayPool<byte> pool)
    {
        // Convert.ToInt32 throws OverflowException when data is longer than int.MaxValue bytes.
        // The whole Length becomes the strip byte count, so data should be at its start, because
        // CopyTo reads from the current position.
        int dataLength = Convert.ToInt32(data.Length);
        var settings = ExecutionSettings.Default();
        var policy = settings.GetPolicy();

        var encoder = new TiffImageEncoder(new bsk(), policy);
        var placement = ImagePlacement.None;
        int compression = awcp().amlv();
        // Only 2 and 3 are accepted, and any other setting throws NotSupportedException before
        // anything is written.
        var format = compression switch
        {
            2 => ImageFormat.CcittGroup3Fax,
            3 => ImageFormat.CcittGroup4Fax,
            _ => throw new NotSupportedException()
        };

        encoder.SetCompression(format);
        var photometric = blackIsZero ? PhotometricMode.BlackIsZero : PhotometricMode.WhiteIsZero;
        encoder.ConfigureFormat(BitDepth2.Bit1, 1, photometric, format, placement);
        using (var writer = new EndianWriter(awcq()))
        {
            // The position returned here is where the directory offset is written once the
            // directory's real position is known.
            long headerOffset = encoder.WriteHeader(writer);
            writer.WriteUInt32(0);
            writer.WriteUInt32(0);
            data.CopyTo(writer.GetStream());
            long directoryOffset = writer.GetPosition();

            var entries = new System.Collections.Generic.List<ElementRef>();

            var widthEntry = new hyn(CodeBase.vlk());
            widthEntry.SetValues((NumberUnion)(uint)width);
            entries.Add(widthEntry);

            var heightEntry = new hyn(CodeBase.vll());
            heightEntry.SetValues((NumberUnion)(uint)height);
            entries.Add(heightEntry);

            var bitsEntry = new jzr(CodeBase.vpi());
            bitsEntry.SetValues(new ushort[] { 1 });
            entries.Add(bitsEntry);

            var compressionEntry = new ahd(CodeBase.vno());
            compressionEntry.SetValues((ushort)format);
            entries.Add(compressionEntry);

            var photometricEntry = new ahd(CodeBase.vnp());
            photometricEntry.SetValues((ushort)photometric);
            entries.Add(photometricEntry);

            var stripOffsets = new UIntSequence(ByteSource.StripOffsets);
            // The strip offset is fixed at 16, so the strip copied above must begin at byte 16.
            // That holds when the header and the two zero words after it take 16 bytes together.
            stripOffsets.SetValues(new uint[] { 16 });
            entries.Add(stripOffsets);

            // Rows per strip equals the height, so the whole image is the one strip that the
            // single offset and byte count describe.
            var rowsEntry = new hyn(CodeBase.vlm());
            rowsEntry.SetValues((NumberUnion)(uint)height);
            entries.Add(rowsEntry);

            var stripByteCounts = new UIntSequence(ByteSource.StripByteCounts);
            stripByteCounts.SetValues(new uint[] { (uint)dataLength });
            entries.Add(stripByteCounts);

            var firstFlagEntry = new ahd(CodeBase.vnv());
            firstFlagEntry.SetValues(1);
            entries.Add(firstFlagEntry);

            var secondFlagEntry = new ahd(CodeBase.vnw());
            secondFlagEntry.SetValues(1);
            entries.Add(secondFlagEntry);

            if (hasResolution)
            {
                var horizontalEntry = new RationalSize(CodeBase.vlz());
                horizontalEntry.SetValues(TileDescriptor.bemh(horizontalResolution));
                entries.Add(horizontalEntry);

                var verticalEntry = new RationalSize(CodeBase.vma());
                verticalEntry.SetValues(TileDescriptor.bemh(verticalResolution));
                entries.Add(verticalEntry);
            }

            // These entries are added only when amlv() reports 2, the Group 3 case, so Group 4
            // output never carries them.
            if (awcp().amlv() == 2)
            {
                // Convert.ToUInt32 turns twoDimensional into 1 or 0, and eolPadding is OR-ed in.
                // For example, both false leaves options at default and no entry is written, while
                // twoDimensional true alone gives 1.
                var options = (jnz)Convert.ToUInt32(twoDimensional);
                if (eolPadding) options |= jnz.EolPadding;
                if (options != default)
                {
                    var optionsEntry = new fen(CodeBase.vkf());
                    optionsEntry.SetValues((uint)options);
                    entries.Add(optionsEntry);
                }
                // Zero or negative counts write no entry.
                if (badFaxLines > 0)
                {
                    var badLinesEntry = new hyn(CodeBase.vlp());
                    badLinesEntry.SetValues((NumberUnion)badFaxLines);
                    entries.Add(badLinesEntry);
                }
            }

            encoder.WriteDirectory(writer, entries);
            long endPosition = writer.GetStream().Position;
            // Seeking back to endPosition afterwards leaves the stream after the directory instead
            // of inside the header.
            writer.GetStream().Seek(headerOffset, SeekOrigin.Begin);
            writer.WriteUInt32((uint)directoryOffset);
            writer.GetStream().Seek(endPosition, SeekOrigin.Begin);
        }
    }
}
