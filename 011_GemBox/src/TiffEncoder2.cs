/*
 * Writes TIFF structures: a header with the byte-order mark, the value 42 and a reserved offset,
 * and image file directories whose entries are sorted by tag. Directory values that do not fit
 * inline are placed after the directory, each padded to an even length. The constructor seeds the
 * photometric interpretation, bits per sample, predictor and compression from an
 * IDefaultsProvider. ResolveLayout later overwrites all four together through ApplyLayout, based
 * on the requested bit depth, layout and compression. GetRowsPerStrip sizes strips from the
 * compression in use and the row width.
 */
using System;

internal sealed class TiffEncoder2 : ImageEncoder5
{
    private readonly MemoryPool memoryPool;
    private RenderContext2 renderContext;
    private readonly DefaultSettings defaults;
    private readonly LineSettings compressionLevel;
    /// <summary>
    /// Scratch buffer for directory values of four bytes or fewer, which are stored inline in the
    /// entry.
    /// </summary>
    private readonly byte[] valueBuffer = new byte[4];
    private readonly System.Collections.Generic.List<(long, uint)> stripOffsets = new System.Collections.Generic.List<(long, uint)>();
    private BufferLayout? photometricInterpretation;
    private ColorSettings? compressionMethod;
    private NumericMode? predictor;
    private FontSettings? bitsPerSample;
    public TiffEncoder2(IDefaultsProvider provider, MemoryPool pool)
    {
        memoryPool = pool;
        SetPhotometricInterpretation(provider.GetFillSettings());
        // A provider that returns null defaults falls back to SharedCodecs.GetCodecOne().
        defaults = provider.GetDefaults() ?? SharedCodecs.GetCodecOne();
        SetBitsPerSample(provider.GetFontSettings());
        SetPredictor(provider.GetNumericMode());
        SetCompressionMethod(provider.GetColorSettings());
        // Falls back to Level6 when the provider gives no level.
        compressionLevel = provider.GetLineSettings() ?? LineSettings.Level6;
    }

    /// <summary>
    /// Chosen from the running machine's byte order: the TIFF standard reads 0x4949 ("II") as
    /// little-endian and 0x4D4D ("MM") as big-endian.
    /// </summary>
    private static readonly ushort ByteOrderMark = System.BitConverter.IsLittleEndian ? (ushort)0x4949 : (ushort)0x4D4D;
    internal BufferLayout? GetPhotometricInterpretation()
    {
        return photometricInterpretation;
    }

    private void SetPhotometricInterpretation(BufferLayout? value)
    {
        photometricInterpretation = value;
    }

    internal ColorSettings? GetCompressionMethod()
    {
        return compressionMethod;
    }

    internal void SetCompressionMethod(ColorSettings? value)
    {
        compressionMethod = value;
    }

    internal NumericMode? GetPredictor()
    {
        return predictor;
    }

    internal void SetPredictor(NumericMode? value)
    {
        predictor = value;
    }

    internal FontSettings? GetBitsPerSample()
    {
        return bitsPerSample;
    }

    private void SetBitsPerSample(FontSettings? value)
    {
        bitsPerSample = value;
    }

    public long WriteHeader(ByteWriter writer)
    {
        writer.WriteUInt16(ByteOrderMark);
        writer.WriteUInt16(0x2A);
        // The first-directory offset is not yet known, so four bytes are reserved and the value
        // from ReserveUInt32 is returned for the caller to fill in later.
        return writer.ReserveUInt32();
    }

    private int GetRowsPerStrip(int height, int bytesPerRow, ColorSettings? compression)
    {
        // JPEG output is written as a single strip covering the whole height.
        if (compression.HasValue && compression.GetValueOrDefault() == ColorSettings.Jpeg)
        {
            return height;
        }

        // Targets about 16384 bytes per strip for Deflate or LZW and 8192 otherwise. For example,
        // rows of 3000 bytes give 5 rows with LZW and 2 rows without compression.
        var rows = ((compression.HasValue && compression.GetValueOrDefault() == ColorSettings.Deflate) || (compression.HasValue && compression.GetValueOrDefault() == ColorSettings.Lzw) ? 16384 : 8192) / bytesPerRow;
        // The result is kept within 1..height. Rows wider than the target give 0 and are raised to
        // 1, and a short image such as height 3 with 5 computed rows gets 3.
        if (rows > 0)
        {
            if (rows < height)
            {
                return rows;
            }
            else
            {
                return height;
            }
        }
        else
        {
            return 1;
        }
    }

    internal long WriteDirectory(ByteWriter writer, System.Collections.Generic.List<IValueNode> entries)
    {
        // A directory must have at least one entry; an empty list goes to ErrorHelper.Throw.
        if (entries.Count == 0)
            ErrorHelper.Throw(StringTable.Get(-1060746037));
        // The first overflow value goes right after the directory: 2 bytes of count, 12 bytes per
        // entry and 4 bytes of next offset. For example, at position 8 with 3 entries it starts at
        // 8 + 6 + 36 = 50.
        var dataOffset = (uint)writer.GetPosition() + (uint)(6 + entries.Count * 12);
        var overflowValues = new System.Collections.Generic.List<byte[]>();
        // Sorts the caller's list in place into ascending tag order, which TIFF requires.
        // Subtracting two ushort values stays within int, so the comparison cannot overflow.
        entries.Sort((x, y) => (ushort)x.GetTag() - (ushort)y.GetTag());
        writer.WriteUInt16((ushort)entries.Count);
        byte[] data;
        foreach (var entry in entries)
        {
            writer.WriteUInt16((ushort)entry.GetTag());
            // The second 2-byte field of each 12-byte entry comes from GetParent and fills the
            // TIFF field-type slot.
            writer.WriteUInt16((ushort)entry.GetParent());
            writer.WriteUInt32(ExifWriter.GetValueByteCount(entry));
            var size = ExifWriter.CalculateValueSize(entry);
            if (size <= 4)
            {
                var length = ExifWriter.WriteEntryValue(entry, valueBuffer, 0);
                // Values of up to four bytes go in the entry itself, padded to fill the 4-byte
                // value slot.
                writer.WritePadded(valueBuffer.AsSpan(0, length));
            }
            else
            {
                data = new byte[(int)(size)];
                ExifWriter.WriteEntryValue(entry, data, 0);
                overflowValues.Add(data);
                writer.WriteUInt32(dataOffset);
                // Each overflow value is given an even length so the next one starts on a word
                // boundary; for example, a 5-byte value at 50 moves the next offset to 56.
                dataOffset += (uint)(data.Length + data.Length % 2);
            }
        }

        // Reserves the next-directory offset before the overflow data is written. Its position is
        // returned so it can be filled in or left for a last directory.
        var nextDirectoryOffset = writer.ReserveUInt32();
        foreach (var value in overflowValues)
        {
            // Overflow values are written in entry order, so their positions match the offsets
            // assigned in the loop above.
            writer.WriteBytes(value);
            if (value.Length % 2 == 1)
                writer.WriteByte(0);
        }

        return nextDirectoryOffset;
    }

    internal void ResolveLayout(FontSettings? bits, int sourceBits, BufferLayout? layout, ColorSettings compression, NumericMode predictorMode)
    {
        if (bits.HasValue)
        {
            switch (bits)
            {
                case FontSettings.Bit1:
                    // One-bit output with a CCITT scheme uses WhiteIsZero; any other compression
                    // uses BlackIsZero. Every 1-bit case drops the predictor.
                    if (compression == ColorSettings.Ccitt1D || compression == ColorSettings.CcittGroup3Fax || compression == ColorSettings.CcittGroup4Fax)
                        ApplyLayout(bits, BufferLayout.WhiteIsZero, compression, NumericMode.None);
                    else
                        ApplyLayout(bits, BufferLayout.BlackIsZero, compression, NumericMode.None);
                    break;
                case FontSettings.Bit4:
                    // Four-bit output is always palette colour without a predictor, whatever
                    // layout was requested.
                    ApplyLayout(bits, BufferLayout.PaletteColor, compression, NumericMode.None);
                    break;
                case FontSettings.Bit8:
                    // Eight-bit output keeps the requested layout, or BlackIsZero when none was
                    // given, and it is the only explicit depth case that keeps the predictor.
                    ApplyLayout(bits, layout ?? BufferLayout.BlackIsZero, compression, predictorMode);
                    break;
                case FontSettings.Bit6:
                case FontSettings.Bit10:
                case FontSettings.Bit12:
                case FontSettings.Bit14:
                case FontSettings.Bit16:
                case FontSettings.Bit30:
                case FontSettings.Bit36:
                case FontSettings.Bit42:
                case FontSettings.Bit48:
                    // The listed depths are all written as 24-bit RGB without a predictor,
                    // replacing the requested depth.
                    ApplyLayout(FontSettings.Bit24, BufferLayout.Rgb, compression, NumericMode.None);
                    break;
                default:
                    // Any other depth is written as RGB at that depth and keeps the predictor.
                    ApplyLayout(bits, BufferLayout.Rgb, compression, predictorMode);
                    break;
            }
        }
        else if (layout == null)
        {
            // With no depth and no layout requested, an 8-bit source becomes 8-bit BlackIsZero and
            // anything else becomes 24-bit RGB.
            if (sourceBits == 8)
                ApplyLayout(FontSettings.Bit8, BufferLayout.BlackIsZero, compression, predictorMode);
            else
                ApplyLayout(FontSettings.Bit24, BufferLayout.Rgb, compression, predictorMode);
        }
        else
        {
            switch (layout.GetValueOrDefault())
            {
                case BufferLayout.WhiteIsZero:
                case BufferLayout.BlackIsZero:
                    // The gray layouts become 1-bit when the compression method already stored on
                    // the encoder is a CCITT scheme; otherwise they become 8-bit and keep the
                    // predictor.
                    if (GetCompressionMethod() == ColorSettings.Ccitt1D || GetCompressionMethod() == ColorSettings.CcittGroup3Fax || GetCompressionMethod() == ColorSettings.CcittGroup4Fax)
                        ApplyLayout(FontSettings.Bit1, layout, compression, NumericMode.None);
                    else
                        ApplyLayout(FontSettings.Bit8, layout, compression, predictorMode);
                    break;
                case BufferLayout.PaletteColor:
                    ApplyLayout(FontSettings.Bit8, layout, compression, predictorMode);
                    break;
                case BufferLayout.Rgb:
                    ApplyLayout(FontSettings.Bit24, layout, compression, predictorMode);
                    break;
                default:
                    // Any other layout falls back to 24-bit RGB.
                    ApplyLayout(FontSettings.Bit24, BufferLayout.Rgb, compression, predictorMode);
                    break;
            }
        }
    }

    /// <summary>
    /// Sets all four settings together, so each ResolveLayout branch replaces every earlier value,
    /// including replacing a requested predictor with None.
    /// </summary>
    private void ApplyLayout(FontSettings? bits, BufferLayout? layout, ColorSettings compression, NumericMode predictorMode)
    {
        SetBitsPerSample(bits);
        SetPhotometricInterpretation(layout);
        SetCompressionMethod(compression);
        SetPredictor(predictorMode);
    }
}
