/*
 * Reads the tag directories of a TIFF stream once, when constructed. Each call to TryLoadPage
 * selects one page's tags, resets the page fields to their defaults and fills them from those
 * tags. It accepts only single-strip, one-bit, CCITT Group 3 or Group 4 pages. WriteTo depends on
 * the most recent TryLoadPage, because it configures the frame writer from those fields and copies
 * that page's raw compressed strip into the writer's decoding stream.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;

internal sealed class TiffPageReader : IJpegInfo {

    private readonly Stream stream;
    /// <summary>
    /// Holds the tags of every directory in one flat list; ifdOffsetList holds the index in tagList
    /// where each page's tags begin.
    /// </summary>
    private readonly List<ExifReader> tagList = new List<ExifReader>();
    private readonly List<int> ifdOffsetList = new List<int>();
    private readonly bool isBigEndian;
    private readonly uint firstIfdOffset;

    public TiffPageReader(Stream stream) {
        stream.Position = 0;
        this.stream = stream;
        // Rewinds the stream before rqm reads it from the start. headerSize becomes 10 when rqm
        // returns true and 0 otherwise.
        headerSize = ExifReader.rqm(stream, tagList, ifdOffsetList, out isBigEndian, out firstIfdOffset) ? 10 : 0;
    }

    public bool TryLoadPage(int pageNumber, out bool pageMissing) {

        // pageMissing is true only for an out-of-range page number. A page that exists but fails
        // the checks returns false with pageMissing false, so callers can tell the two cases
        // apart.
        if (pageNumber < 0 || pageNumber >= ifdOffsetList.Count) {
            pageMissing = true;
            return false;
        }
        pageMissing = false;

        // The page's tags run up to the next page's start index, or up to the end of the list for
        // the last page. For example, with ifdOffsetList [0, 12] and 20 tags, page 0 uses tags
        // 0–11 and page 1 uses tags 12–19.
        int tagStart = ifdOffsetList[pageNumber],
            tagEnd = pageNumber + 1 < ifdOffsetList.Count ? ifdOffsetList[pageNumber + 1] : tagList.Count;

        // Every field is reset because values would otherwise carry over from the previously
        // loaded page. A value of -1 marks a required tag as unseen so the final check fails, and
        // RowsPerStrip of int.MaxValue means the whole image is one strip.
        SetImageWidth(0);
        SetImageLength(0);
        BitsPerSample = 1;
        Compression = 1;
        PhotometricInterpretation = -1;
        StripOffsets = -1;
        orientation = 1;
        SamplesPerPixel = 1;
        RowsPerStrip = int.MaxValue;
        StripByteCounts = -1;
        XResolution = double.NaN;
        YResolution = double.NaN;
        PlanarConfiguration = 1;
        T4Options = 0;
        T6Options = 0;
        ResolutionUnit = 2;
        BadFaxLines = -1;

        for (int i = tagStart; i < tagEnd; i++) {

            ExifReader tag = tagList[i];
            switch (tag.rqb) {

                case ExifTag.ImageWidth:
                    // A tag is taken only when rqd is 1 and its type matches. A page with several
                    // strips therefore keeps StripOffsets at -1 and is rejected.
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short or ExifType.Long)
                        SetImageWidth(tag.rqe);
                    break;

                case ExifTag.ImageLength:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short or ExifType.Long)
                        SetImageLength(tag.rqe);
                    break;

                case ExifTag.BitsPerSample:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short)
                        BitsPerSample = tag.rqe;
                    break;
                case ExifTag.Compression:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short)
                        Compression = tag.rqe;
                    break;
                case ExifTag.PhotometricInterpretation:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short)
                        PhotometricInterpretation = tag.rqe;
                    break;
                case ExifTag.StripOffsets:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short or ExifType.Long)
                        StripOffsets = tag.rqe;
                    break;
                case ExifTag.Orientation:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short)
                        orientation = tag.rqe;
                    break;
                case ExifTag.SamplesPerPixel:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short)
                        SamplesPerPixel = tag.rqe;
                    break;
                case ExifTag.RowsPerStrip:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short or ExifType.Long)
                        RowsPerStrip = tag.rqe;
                    break;
                case ExifTag.StripByteCounts:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short or ExifType.Long)
                        StripByteCounts = tag.rqe;
                    break;
                case ExifTag.XResolution:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Rational) {
                        // rqg fills one long. Its low 32 bits are read as the numerator and its
                        // high 32 bits as the denominator, both signed; for example, 300 over 1
                        // gives 300.0.
                        Span<long> rational = stackalloc long[1];
                        tag.rqg(stream, isBigEndian, rational);
                        XResolution = (double)(int)rational[0] / (double)(int)(rational[0] >> 32);
                    }
                    break;
                case ExifTag.YResolution:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Rational) {
                        Span<long> rational = stackalloc long[1];
                        tag.rqg(stream, isBigEndian, rational);
                        YResolution = (double)(int)rational[0] / (double)(int)(rational[0] >> 32);
                    }
                    break;
                case ExifTag.PlanarConfiguration:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short)
                        PlanarConfiguration = tag.rqe;
                    break;
                case ExifTag.T4Options:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Long)
                        T4Options = tag.rqe;
                    break;
                case ExifTag.T6Options:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Long)
                        T6Options = tag.rqe;
                    break;
                case ExifTag.ResolutionUnit:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short)
                        ResolutionUnit = tag.rqe;
                    break;
                case ExifTag.BadFaxLines:
                    if (tag.rqd is 1 && tag.rqc is ExifType.Short or ExifType.Long)
                        BadFaxLines = tag.rqe;
                    break;

            }

        }

        // RowsPerStrip >= ImageLength ensures the whole image lies in the single strip. Pages with
        // T4Options bit value 2 set, or with either of the two low T6Options bits set, are
        // rejected.
        return ImageWidth() > 0 && ImageLength() > 0 && BitsPerSample == 1 && Compression is 3 or 4
            && PhotometricInterpretation is 0 or 1 && StripOffsets >= 0
            && SamplesPerPixel == 1 && RowsPerStrip >= ImageLength() && StripByteCounts >= 0 && PlanarConfiguration == 1
            && (T4Options & 2) == 0 && (T6Options & 3) == 0;
    }

    public int HeaderSize()
        => headerSize;
    private readonly int headerSize;

    public int ImageWidth()
        => imageWidth;
    private void SetImageWidth(int value) => imageWidth = value;
    private int imageWidth;

    public int ImageLength()
        => imageLength;
    private void SetImageLength(int value) => imageLength = value;
    private int imageLength;
    private int BitsPerSample;
    private int Compression;
    private int PhotometricInterpretation;
    private int StripOffsets;
    private int orientation;
    private int SamplesPerPixel;
    private int RowsPerStrip;
    private int StripByteCounts;
    private double XResolution;
    private double YResolution;

    /// <summary>
    /// Both resolutions share one ResolutionUnit, which defaults to 2 when the tag is absent.
    /// </summary>
    public double HorizontalDpi()
        => ToDpi(XResolution, ResolutionUnit);

    public double VerticalDpi()
        => ToDpi(YResolution, ResolutionUnit);

    /// <summary>
    /// Shifts the 1-based orientation tag value to a 0-based enum, so the default of 1 maps to 0.
    /// </summary>
    public Orientation Orientation()
        => (Orientation)(orientation - 1);

    private int PlanarConfiguration;
    private int T4Options;
    private int T6Options;
    private int ResolutionUnit;
    private int BadFaxLines;

    public byte[] Metadata => null;

    public void WriteTo(IFrameWriter writer, DecoderOptions options, ArrayPool<byte> pool) {

        writer.__n8373351a04d036881d1fe043(ColorSpace.Gray, null, null, false);
        writer.__n4d7f207fa96c72ac0985cd80(1);

        // For Group 3, xEncoding is bit 0 of T4Options and xEndOfBlock is bit value 4; for
        // example, T4Options 5 gives xEncoding 1 and xEndOfBlock true. Group 4 passes -1.
        int xEncoding = 0;
        bool xEndOfBlock = false;
        switch (Compression) {

            case 3:
                xEncoding = T4Options & 1;
                xEndOfBlock = (T4Options & 4) != 0;
                break;

            case 4:
                xEncoding = -1;
                break;
        }

        using (Stream outputStream = writer.__n451a845cc7201af3c1c665cd(
            xEncoding, false, xEndOfBlock, ImageWidth(), ImageLength(), true,
            PhotometricInterpretation == 1, Math.Max(BadFaxLines, 0))) {
            // Seeks to the strip and copies exactly StripByteCounts bytes. The output stream is
            // disposed when the using block ends, after the copy.
            stream.Position = StripOffsets;
            StreamHelper.amdj(stream, outputStream, StripByteCounts);
        }
    }

    /// <summary>
    /// The search covers the tags of all pages together. On success, ifdIndex is the matching
    /// position in tagList; on failure, rc is 0.
    /// </summary>
    internal bool TryReadOrientation(out ushort rc,
        out long firstIfdOffset, out int ifdIndex, out bool isBigEndian) {

        firstIfdOffset = this.firstIfdOffset;
        isBigEndian = this.isBigEndian;
        if (ListExtensions.BinarySearch<ExifReader, ExifTag>(tagList, ExifTag.Orientation, out ifdIndex))
            if (tagList[ifdIndex].rqh(out rc))
                return true;

        rc = 0;
        return false;
    }

    /// <summary>
    /// Unit 2 values pass through unchanged, and unit 3 values are multiplied by 2.54; for example,
    /// 118.11 per unit becomes about 300. Unit 1 and unknown units yield NaN.
    /// </summary>
    private static double ToDpi(double s, int r) => r switch {
        1 => double.NaN,
        2 => s,
        3 => s * 2.54,
        _ => double.NaN
    };

}
