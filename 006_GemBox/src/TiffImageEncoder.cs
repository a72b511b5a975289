/*
 * Holds the settings and writing steps for a TIFF image: photometric mode, bit depth, predictor,
 * compression, metadata and deflate level, all taken from options in the constructor.
 * ConfigureFormat reconciles a requested depth or mode with the compression and stores a
 * consistent set through ApplyFormat. WriteHeader writes the byte-order mark and the value 42.
 * WriteDirectory writes one image file directory: entries sorted by tag, 12 bytes each, with
 * values longer than 4 bytes placed after the directory and reached by offset. GetRowsPerStrip
 * picks how many rows go in each strip.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class TiffImageEncoder : ImageEncoderBase
{
    #region Constructors

    public TiffImageEncoder(TiffEncoderOptions options, MemoryPool memoryPool) : base()
    {
        this.memoryPool = memoryPool;
        this.SetPhotometric(options.GetPhotometric());
        // Falls back to default metadata when the options give none.
        this.metadata = options.GetMetadata() ?? MetadataFactory.CreateDefault();
        this.SetBitDepth(options.GetBitDepth());
        this.SetPredictor(options.GetPredictor());
        this.SetCompression(options.GetCompression());
        // Without an explicit level, Deflate compression uses Level6.
        this.compressionLevel = options.GetCompressionLevel() ?? DeflateLevel.Level6;
    }
    #endregion
    #region PrivateMethods

    internal PhotometricMode? GetPhotometric()
    {
        return this.photometric;
    }

    private void SetPhotometric(PhotometricMode? value)
    {
        this.photometric = value;
    }

    internal ImageFormat? GetCompression()
    {
        return this.compression;
    }

    internal void SetCompression(ImageFormat? value)
    {
        this.compression = value;
    }

    internal ImagePlacement? GetPredictor()
    {
        return this.predictor;
    }

    internal void SetPredictor(ImagePlacement? value)
    {
        this.predictor = value;
    }

    internal BitDepth2? GetBitDepth()
    {
        return this.bitDepth;
    }

    private void SetBitDepth(BitDepth2? value)
    {
        this.bitDepth = value;
    }
    #endregion
    #region PublicMethods

    public Int64 WriteHeader(EndianWriter writer)
    {
        // The mark follows BitConverter.IsLittleEndian (set in the static constructor), and 42 is
        // the TIFF identifier that follows it.
        writer.WriteUInt16(TiffImageEncoder.byteOrderMark);
        writer.WriteUInt16((UInt16)42);
        return writer.BeginPosition();
    }
    #endregion
    #region StaticFields and Constants

    private static readonly UInt16 byteOrderMark;
    #endregion

    private System.Nullable<PhotometricMode> photometric;

    private System.Nullable<ImageFormat> compression;

    private System.Nullable<ImagePlacement> predictor;

    private System.Nullable<BitDepth2> bitDepth;

    /// <summary>
    /// A 4-byte scratch buffer reused for every inline tag value, so one encoder writes one
    /// directory at a time.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Byte[] valueBuffer = new Byte[4];

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<System.ValueTuple<Int64, UInt32>> offsets = new List<System.ValueTuple<Int64, UInt32>>();

    private readonly MemoryPool memoryPool;

    private ExecutionSettings settings;

    private readonly ImageMetadata metadata;

    private readonly DeflateLevel compressionLevel;

    /// <summary>
    /// JPEG puts the whole image in one strip. Otherwise the strip aims at 16384 bytes for Deflate
    /// or LZW and 8192 bytes for anything else, divided by bytesPerRow and capped at height. With
    /// Deflate, 3000 bytes per row gives 5 rows; if the image is only 3 rows high, the result is 3.
    /// A row wider than the target gives 0, which becomes 1. bytesPerRow must be nonzero, since the
    /// integer division would throw DivideByZeroException.
    /// </summary>
    private Int32 GetRowsPerStrip(Int32 height, Int32 bytesPerRow, ImageFormat? format)
    {
        if (format.HasValue && format.GetValueOrDefault() == ImageFormat.Jpeg)
            return height;

        var rows = (format.HasValue && format.GetValueOrDefault() == ImageFormat.Deflate || format.HasValue && format.GetValueOrDefault() == ImageFormat.Lzw ? 16384 : 8192) / bytesPerRow;
        if (rows > 0)
        {
            if (rows < height)
                return rows;

            return height;
        }

        return 1;
    }

    internal Int64 WriteDirectory(EndianWriter writer, List<ElementRef> entries)
    {
        // An empty list is passed to ExceptionThrower before anything is written.
        if (entries.Count == 0)
            ExceptionThrower.Throw(ResourceStrings.GetString(-1865280466));

        // The directory takes 2 bytes for the count, 12 bytes per entry and 4 bytes for the
        // next-directory offset, so overflow data starts right after it. At position 8 with 3
        // entries, the first overflow value lands at 50.
        var dataOffset = (UInt32)writer.GetPosition() + (UInt32)(6 + entries.Count * 12);
        var overflowValues = new List<Byte[]>();
        // Sorts the caller's list in place into ascending tag order. The comparison delegate is
        // created once and cached.
        entries.Sort(TiffImageEncoder.TagComparer.sortComparison ?? (TiffImageEncoder.TagComparer.sortComparison = new Comparison<ElementRef>(TiffImageEncoder.TagComparer.instance.CompareTags)));
        writer.WriteUInt16((UInt16)entries.Count);
        foreach (var entry in entries)
        {
            // Each entry is a 2-byte tag, a 2-byte field type and a 4-byte count, then a 4-byte
            // field holding either the value or an offset.
            writer.WriteUInt16((UInt16)entry.GetTag());
            writer.WriteUInt16((UInt16)(Int32)entry.GetFieldType());
            writer.WriteUInt32(TagValueEncoder.GetValueCount(entry));
            var byteLength = TagValueEncoder.GetByteLength(entry);
            // Values of 4 bytes or fewer go inline through the scratch buffer; WritePadded fills
            // out the rest of the field.
            if (byteLength <= 4U)
            {
                var written = TagValueEncoder.WriteValue(entry, this.valueBuffer, 0);
                writer.WritePadded(this.valueBuffer.AsSpan(0, written));
            }
            else
            {
                // Longer values are buffered and replaced by their future offset. The offset then
                // moves on by the length rounded up to even, so a 5-byte value advances it by 6.
                var value = new Byte[byteLength];
                TagValueEncoder.WriteValue(entry, value, 0);
                overflowValues.Add(value);
                writer.WriteUInt32(dataOffset);
                dataOffset += (UInt32)(value.Length + value.Length % 2);
            }
        }
        {
            // Overflow values are written in the same order their offsets were assigned, each
            // odd-length one followed by a zero byte. This keeps the offsets computed above
            // correct. The position from BeginPosition, taken before this data, is what the method
            // returns.
            var directoryEnd = writer.BeginPosition();
            foreach (var value in overflowValues)
            {
                writer.WriteBytes(value);
                if (value.Length % 2 == 1)
                    writer.WriteByte2((Byte)0);
            }

            return directoryEnd;
        }
    }

    /// <summary>
    /// An explicit depth decides first. With no depth and no mode, bitsPerPixel decides; otherwise
    /// the mode picks the depth. Every branch ends in one ApplyFormat call that replaces all four
    /// settings.
    /// </summary>
    internal void ConfigureFormat(BitDepth2? depth, Int32 bitsPerPixel, PhotometricMode? mode, ImageFormat format, ImagePlacement placement)
    {
        if (depth.HasValue)
        {
            if (depth.HasValue)
            {
                switch (depth.GetValueOrDefault())
                {
                case BitDepth2.Bit1:
                    // The three CCITT formats use WhiteIsZero at 1 bit; any other compression uses
                    // BlackIsZero. 1-bit output never keeps a predictor.
                    if (format == ImageFormat.Ccitt1D || format == ImageFormat.CcittGroup3Fax || format == ImageFormat.CcittGroup4Fax)
                        this.ApplyFormat(depth, new PhotometricMode?(PhotometricMode.WhiteIsZero), format, ImagePlacement.None);
                    else
                        this.ApplyFormat(depth, new PhotometricMode?(PhotometricMode.BlackIsZero), format, ImagePlacement.None);
                    return;
                case BitDepth2.Bit4:
                    this.ApplyFormat(depth, new PhotometricMode?(PhotometricMode.PaletteColor), format, ImagePlacement.None);
                    return;
                case BitDepth2.Bit8:
                    // 8-bit depth keeps the requested mode, or BlackIsZero if none, and keeps the
                    // predictor.
                    this.ApplyFormat(depth, new PhotometricMode?(mode.GetValueOrDefault(PhotometricMode.BlackIsZero)), format, placement);
                    return;
                // Each of these depths becomes 24-bit RGB with no predictor.
                case BitDepth2.Bit6:
                case BitDepth2.Bit10:
                case BitDepth2.Bit12:
                case BitDepth2.Bit14:
                case BitDepth2.Bit16:
                case BitDepth2.Bit30:
                case BitDepth2.Bit36:
                case BitDepth2.Bit42:
                case BitDepth2.Bit48:
                    this.ApplyFormat(new BitDepth2?(BitDepth2.Bit24), new PhotometricMode?(PhotometricMode.Rgb), format, ImagePlacement.None);
                    return;
                }
            }
            // Depths not listed above, such as Bit24, keep the requested depth and predictor and
            // are written as RGB.
            this.ApplyFormat(depth, new PhotometricMode?(PhotometricMode.Rgb), format, placement);
        }
        else if (!mode.HasValue)
        {
            // Exactly 8 bits per pixel becomes 8-bit BlackIsZero; any other value becomes 24-bit
            // RGB.
            if (bitsPerPixel == 8)
                this.ApplyFormat(new BitDepth2?(BitDepth2.Bit8), new PhotometricMode?(PhotometricMode.BlackIsZero), format, placement);
            else
                this.ApplyFormat(new BitDepth2?(BitDepth2.Bit24), new PhotometricMode?(PhotometricMode.Rgb), format, placement);
        }
        else if (mode.HasValue)
        {
            switch (mode.GetValueOrDefault())
            {
            case PhotometricMode.WhiteIsZero:
            case PhotometricMode.BlackIsZero:
                // Tests the compression already stored on the encoder, not the format argument.
                // Only a stored CCITT compression leads to 1-bit output with no predictor.
                if (this.GetCompression() == ImageFormat.Ccitt1D || this.GetCompression() == ImageFormat.CcittGroup3Fax || this.GetCompression() == ImageFormat.CcittGroup4Fax)
                    this.ApplyFormat(new BitDepth2?(BitDepth2.Bit1), mode, format, ImagePlacement.None);
                else
                    this.ApplyFormat(new BitDepth2?(BitDepth2.Bit8), mode, format, placement);
                return;
            case PhotometricMode.PaletteColor:
                this.ApplyFormat(new BitDepth2?(BitDepth2.Bit8), mode, format, placement);
                return;
            case PhotometricMode.Rgb:
                this.ApplyFormat(new BitDepth2?(BitDepth2.Bit24), mode, format, placement);
                return;
            }

            // Any other mode falls back to 24-bit RGB and keeps the predictor.
            this.ApplyFormat(new BitDepth2?(BitDepth2.Bit24), new PhotometricMode?(PhotometricMode.Rgb), format, placement);
        }
    }

    private void ApplyFormat(BitDepth2? depth, PhotometricMode? mode, ImageFormat format, ImagePlacement placement)
    {
        this.SetBitDepth(depth);
        this.SetPhotometric(mode);
        this.SetCompression(format);
        this.SetPredictor(placement);
    }
    #region Nested Classes

    [Serializable]
    private sealed class TagComparer
    {
        #region PublicStaticFields

        public static Comparison<ElementRef> sortComparison;

        public static readonly TiffImageEncoder.TagComparer instance;
        #endregion

        static TagComparer()
        {
            instance = new TiffImageEncoder.TagComparer();
        }

        public TagComparer() { }

        internal Int32 CompareTags(ElementRef first, ElementRef second)
        {
            // Both tags fit in 0 to 65535, so the subtraction cannot overflow Int32, and its sign
            // gives ascending tag order.
            return (Int32)(UInt16)first.GetTag() - (Int32)(UInt16)second.GetTag();
        }
    }
    #endregion
    #region StaticConstructors

    static TiffImageEncoder()
    {
        // 18761 is 0x4949 and 19789 is 0x4D4D, the TIFF II and MM byte-order marks for little- and
        // big-endian data.
        byteOrderMark = BitConverter.IsLittleEndian ? (UInt16)18761 : (UInt16)19789;
    }
	#endregion
}
