/*
 * Wraps an already CCITT-compressed bilevel image in a single-strip TIFF stream. It writes the
 * directory header, two zero uint values through rns, and then the raw compressed bytes. Only
 * after that does it build the directory entries and write them. It then seeks back to the
 * position WriteHeader returned to patch in the value taken right after the data copy, and finally
 * returns to the end. The source's aqcs value picks Group 3 or Group 4 compression and also gates
 * the Group 3 only entries.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

internal sealed class CcittImageWriter : StreamSourceBase
{
    public CcittImageWriter(Stream stream, int height) : base(new EncodeJob(stream, ImageFormat3.Tiff, height, false)) { }

    public void WriteCcittImage(
        bool optionGroup4,
        bool optionEndOfBlock,
        int width,
        int height,
        bool blackIsZero,
        int unknownTag317,
        Stream dataStream,
        bool hasXRes,
        double xRes,
        double yRes,
        ArrayPool<byte> byteArrayPool)
    {
        // Convert.ToInt32 throws OverflowException for a stream longer than int.MaxValue. The
        // length becomes the single StripByteCounts value, but the copy below starts at
        // dataStream's current position, so the stream should be at its start for the two to
        // match.
        int dataLength = Convert.ToInt32(dataStream.Length);

        var cache = ImageCache.GetDefault();

        var directory = new TiffDirectory(new dww(), cache.GetOptions());

        var buffer = DecodeBuffer.None;

        CompressionType2 compression;
        // Only aqcs values 2 and 3 are accepted; any other value throws NotSupportedException
        // before anything is written.
        switch (GetSource().aqcs())
        {
            case 2: compression = CompressionType2.CcittGroup3Fax; break;
            case 3: compression = CompressionType2.CcittGroup4Fax; break;
            default: throw new NotSupportedException();
        }

        directory.SetCompression(compression);

        var photometric = blackIsZero ? PhotometricInterpretation.BlackIsZero : PhotometricInterpretation.WhiteIsZero;

        directory.ConfigureFormat(BitDepth.Bit1, 1, photometric, compression, buffer);

        using (var writer = new aiw(OpenStream()))
        {
            // position marks where the value read after the data copy is written back once the
            // entries are done.
            long position = directory.WriteHeader(writer);

            writer.rns(0u);
            writer.rns(0u);

            dataStream.CopyTo(writer.rnq());

            long dataEnd = writer.rnp();

            var ifdEntries = new List<Cloneable>();

            var imageWidth = new fdg(EnumType.knl());
            imageWidth.SetValue((NumericWrapper)(uint)width);
            ifdEntries.Add(imageWidth);

            var imageLength = new fdg(EnumType.knm());
            imageLength.SetValue((NumericWrapper)(uint)height);
            ifdEntries.Add(imageLength);

            var bitsPerSample = new ShortArrayTag(EnumType.krj());
            bitsPerSample.SetValue(new ushort[] { 1 });
            ifdEntries.Add(bitsPerSample);

            var compressionEntry = new UShortConverter(EnumType.kpp());
            compressionEntry.SetValue((ushort)compression);
            ifdEntries.Add(compressionEntry);

            var photometricEntry = new UShortConverter(EnumType.kpq());
            photometricEntry.SetValue((ushort)photometric);
            ifdEntries.Add(photometricEntry);

            var stripOffsets = new UnsignedIntArray(TagKind.StripOffsets);
            // The fixed offset 16 assumes the compressed bytes begin right after the header and
            // the two zero values written above.
            stripOffsets.SetValue(new uint[] { 16u });
            ifdEntries.Add(stripOffsets);

            // RowsPerStrip equals the full height, so the whole image is the one strip described
            // by the single offset and byte count.
            var rowsPerStrip = new fdg(EnumType.knn());
            rowsPerStrip.SetValue((NumericWrapper)(uint)height);
            ifdEntries.Add(rowsPerStrip);

            var stripByteCounts = new UnsignedIntArray(TagKind.StripByteCounts);
            stripByteCounts.SetValue(new uint[] { (uint)dataLength });
            ifdEntries.Add(stripByteCounts);

            var samplesPerPixel = new UShortConverter(EnumType.kpw());
            samplesPerPixel.SetValue(1);
            ifdEntries.Add(samplesPerPixel);

            var thresholding = new UShortConverter(EnumType.kpx());
            thresholding.SetValue(1);
            ifdEntries.Add(thresholding);

            if (hasXRes)
            {
                var xResolution = new RationalTag(EnumType.koa());
                xResolution.SetValue(ObjectId.jdb(xRes));
                ifdEntries.Add(xResolution);

                var yResolution = new RationalTag(EnumType.kob());
                yResolution.SetValue(ObjectId.jdb(yRes));
                ifdEntries.Add(yResolution);
            }

            if (GetSource().aqcs() == 2)
            {
                // optionGroup4 sets the value 1 and optionEndOfBlock adds EolPadding; with both
                // false, the options entry is left out.
                var options = (T4Options)(uint)(optionGroup4 ? 1 : 0);
                if (optionEndOfBlock) options |= T4Options.EolPadding;

                if ((uint)options != 0u)
                {
                    var t4Options = new UInt32Value(EnumType.kmg());
                    t4Options.SetValue((uint)options);
                    ifdEntries.Add(t4Options);
                }

                // Zero or negative values leave this entry out.
                if (unknownTag317 > 0)
                {
                    var extraTag = new fdg(EnumType.knq());
                    extraTag.SetValue((NumericWrapper)unknownTag317);
                    ifdEntries.Add(extraTag);
                }
            }

            directory.WriteEntries(writer, ifdEntries);

            // The end is remembered so the stream is left after the entries once the patch below
            // is done.
            long finalPosition = writer.rnq().Position;

            writer.rnq().Seek(position, SeekOrigin.Begin);

            writer.rns((uint)dataEnd);

            writer.rnq().Seek(finalPosition, SeekOrigin.Begin);
        }
    }
}
