/*
 * Writes a single-strip bilevel TIFF: header, one image directory, a zero next-directory link, the
 * image data, then optional resolution rationals. Entries are collected with placeholder offsets
 * and counts, then patched once the data length and directory size are known.
 * avcj().GetStartOffset() picks the compression: 2 gives TIFF compression 3 with T4 options, 3
 * gives compression 4 and, with encodeData set, re-encodes the data into a pooled buffer first.
 * Any other value throws NotSupportedException.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

internal sealed class TiffEncoder : ContentResult
{
    public TiffEncoder(Stream stream, int offset) : base(new ReadOptions(stream, ImageFormat.Tiff, offset, false))
    {
    }

    public void WriteImageData(bool twoDimensional, bool encodeData, int width, int height, bool invert, int badFaxLines, Stream data, bool writeResolution, double horizontalResolution, double verticalResolution, ArrayPool<byte> pool)
    {
        // Convert.ToInt32 throws OverflowException for data longer than int.MaxValue bytes.
        int length = Convert.ToInt32(data.Length);
        List<TiffDirectoryEntry> entries = new List<TiffDirectoryEntry>();
        entries.Add(new TiffDirectoryEntry(TiffTag.ImageWidth, width));
        entries.Add(new TiffDirectoryEntry(TiffTag.ImageLength, height));
        entries.Add(new TiffDirectoryEntry(TiffTag.BitsPerSample, 1, TiffDataType.Short));
        int compression;
        switch (avcj().GetStartOffset())
        {
        case 2:
            compression = 3;
            break;
        case 3:
            compression = 4;
            break;
        default:
            throw new NotSupportedException();
        }
        entries.Add(new TiffDirectoryEntry(TiffTag.Compression, compression, TiffDataType.Short));
        entries.Add(new TiffDirectoryEntry(TiffTag.PhotometricInterpretation, invert ? 1 : 0, TiffDataType.Short));
        entries.Add(new TiffDirectoryEntry(TiffTag.StripOffsets, 0));
        entries.Add(new TiffDirectoryEntry(TiffTag.RowsPerStrip, height));
        // This count is taken before any re-encoding; a Group 4 encode replaces it below.
        entries.Add(new TiffDirectoryEntry(TiffTag.StripByteCounts, length));
        if (writeResolution)
        {
            entries.Add(new TiffDirectoryEntry(TiffTag.XResolution, 0, TiffDataType.Rational));
            entries.Add(new TiffDirectoryEntry(TiffTag.YResolution, 0, TiffDataType.Rational));
        }
        bool isGroup3 = avcj().GetStartOffset() == 2;
        if (isGroup3)
        {
            // Bit 1 follows twoDimensional and bit 4 follows encodeData. A zero value writes no
            // T4Options entry.
            int options = twoDimensional ? 1 : 0;
            if (encodeData)
            {
                options |= 4;
            }
            if (options != 0)
            {
                entries.Add(new TiffDirectoryEntry(TiffTag.T4Options, options, TiffDataType.Long));
            }
        }
        byte[] buffer = null;
        if (avcj().GetStartOffset() == 3 & encodeData)
        {
            Configuration configuration = Configuration.ariv();
            buffer = pool.Rent(length);
            gbi encoder = new gbi(configuration.arji(), BitOrder.MostSignificantFirst, width, 1, invert ? OptionTypeFour.WhiteIsZero : OptionTypeFour.BlackIsZero);
            // The returned count replaces the raw length, both for the strip byte count and for
            // the bytes written from the buffer later.
            length = encoder.bfhj(new InputStream(configuration, data), length, height, buffer);
            entries[ListSearch.vrx<TiffDirectoryEntry, TiffTag>(entries, TiffTag.StripByteCounts)] = new TiffDirectoryEntry(TiffTag.StripByteCounts, length);
        }
        if (isGroup3 && badFaxLines > 0)
        {
            entries.Add(new TiffDirectoryEntry(TiffTag.BadFaxLines, badFaxLines));
        }
        Stream output = avck();
        output.WriteByte(73);
        output.WriteByte(73);
        StreamHelper2.bgix(output, 42);
        int offset = 8;
        StreamHelper2.bgjb(output, offset);
        StreamHelper2.bgix(output, (ushort)entries.Count);
        // Data follows the 2-byte entry count, the 12-byte entries and the 4-byte next-directory
        // link. With 8 entries the data starts at 8 + 2 + 96 + 4 = 110.
        offset += 2 + 12 * entries.Count + 4;
        entries[ListSearch.vrx<TiffDirectoryEntry, TiffTag>(entries, TiffTag.StripOffsets)] = new TiffDirectoryEntry(TiffTag.StripOffsets, offset);
        // Rationals go after the data, 8 bytes each. With 10 entries and 1000 data bytes,
        // XResolution points to 134 + 1000 = 1134 and YResolution points to 1142.
        if (writeResolution)
        {
            offset += length;
            entries[ListSearch.vrx<TiffDirectoryEntry, TiffTag>(entries, TiffTag.XResolution)] = new TiffDirectoryEntry(TiffTag.XResolution, offset, TiffDataType.Rational);
            offset += 8;
            entries[ListSearch.vrx<TiffDirectoryEntry, TiffTag>(entries, TiffTag.YResolution)] = new TiffDirectoryEntry(TiffTag.YResolution, offset, TiffDataType.Rational);
        }
        for (int i = 0; i < entries.Count; i++)
        {
            entries[i].bhhn(output);
        }
        // A zero next-directory offset marks this as the only directory.
        output.WriteByte(0);
        output.WriteByte(0);
        output.WriteByte(0);
        output.WriteByte(0);
        if (buffer != null)
        {
            output.Write(buffer, 0, length);
            pool.Return(buffer);
        }
        else if (StreamExtensions5.TryGetBufferSegment(data, out var segment))
        {
            output.Write(segment.Array, segment.Offset, length);
        }
        else
        {
            buffer = pool.Rent(length);
            try
            {
                StreamHelper2.bgjt(data, buffer, 0, length);
                output.Write(buffer, 0, length);
            }
            finally
            {
                pool.Return(buffer);
            }
        }
        if (writeResolution)
        {
            WriteRational(output, horizontalResolution);
            WriteRational(output, verticalResolution);
        }
    }

    private static void WriteRational(Stream stream, double value)
    {
        ToRational(value, out var numerator, out var denominator);
        StreamHelper2.bgjb(stream, numerator);
        StreamHelper2.bgjb(stream, denominator);
    }

    /// <summary>
    /// Multiplies value and denominator by 8 until either reaches 2^28, then rounds. For 300 this
    /// stops after seven steps at 629145600 / 2097152. Zero or negative values keep denominator 1
    /// and are only rounded.
    /// </summary>
    private static void ToRational(double value, out int numerator, out int denominator)
    {
        denominator = 1;
        if (value > 0.0)
        {
            while (value < 268435456.0 && denominator < 268435456L)
            {
                value *= 8.0;
                denominator = denominator * 8;
            }
        }
        numerator = (int)(value + 0.5);
    }
}
