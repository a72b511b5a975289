/*
 * Reads the directory entries of a TIFF stream and, one page at a time, checks whether a page is a
 * single-strip bilevel fax image using CCITT Group 3 or Group 4 compression. The constructor
 * collects every entry into one list, with a second list marking where each page's entries begin.
 * IsSupportedPage loads the chosen page's tags into fields. Those fields then drive the size,
 * resolution and orientation accessors and DecodeStrips, which copies the still-encoded strip into
 * a fax image stream on the graphics context. IsSupportedPage must therefore run for a page before
 * the other members describe that page.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class TiffFaxDecoder : ImageDecoder
{
    private readonly Stream stream;
    private readonly bool isBigTiff;
    private readonly uint tiffStartFromFile;

    private readonly List<ImageFileDirectoryEntry> ifds = new List<ImageFileDirectoryEntry>();
    private readonly List<int> offsets = new List<int>();

    private readonly int tiffStartFromData;
    private int bitsPerSample;
    private int compression;
    private int photometricInterpretation;
    private int stripOffsets;
    private int orientation;
    private int samplesPerPixel;
    private int rowsPerStrip;
    private int stripByteCounts;
    private double xResolution;
    private double yResolution;
    private int planarConfiguration;
    private int t4Options;
    private int t6Options;
    private int resolutionUnit;
    private int badFaxLines;

    private int width;
    private int height;

    /// <summary>
    /// The stream is rewound first because the entries are read from its start. HeaderStatus later
    /// reports 10 or 0, depending on what ReadNextIFD returns.
    /// </summary>
    public TiffFaxDecoder(Stream stream)
    {
        stream.Position = 0;
        this.stream = stream;
        this.tiffStartFromData = ImageFileDirectoryEntry.ReadNextIFD(stream, this.ifds, this.offsets, out this.isBigTiff, out this.tiffStartFromFile) ? 10 : 0;
    }

    /// <summary>
    /// Out-of-range indices report an empty page and return false. Every field is reset to a
    /// default first, so tags from an earlier page never leak into this one.
    /// </summary>
    public bool IsSupportedPage(int pageIndex, out bool isEmptyPage)
    {
        if (pageIndex < 0 || pageIndex >= this.offsets.Count)
        {
            isEmptyPage = true;
            return false;
        }

        isEmptyPage = false;

        var ifdOffset = this.offsets[pageIndex];
        // A page's entries run up to the next page's start index, or to the end of the list for
        // the last page.
        var ifdMaxOffset = pageIndex + 1 < this.offsets.Count ? this.offsets[pageIndex + 1] : this.ifds.Count;

        this.setWidth(0);
        this.setHeight(0);
        this.bitsPerSample = 1;
        this.compression = 1;
        this.photometricInterpretation = -1;
        this.stripOffsets = -1;
        this.orientation = 1;
        this.samplesPerPixel = 1;
        // int.MaxValue stands for a single strip that holds the whole image.
        this.rowsPerStrip = int.MaxValue;
        this.stripByteCounts = -1;
        this.xResolution = double.NaN;
        this.yResolution = double.NaN;
        this.planarConfiguration = 1;
        this.t4Options = 0;
        this.t6Options = 0;
        this.resolutionUnit = 2;
        this.badFaxLines = -1;

        // Only single-valued entries of the listed field types are taken; any other entry for a
        // tag is ignored and the default stays.
        for (var o = ifdOffset; o < ifdMaxOffset; o++)
        {
            var ifd = this.ifds[o];

            switch (ifd.tag)
            {
                case ExifTag.ImageWidth:
                    if (ifd.count == 1 && (ifd.fieldType == TiffFieldType.Short || ifd.fieldType == TiffFieldType.Long))
                        this.setWidth(ifd.valueOffset);
                    break;
                case ExifTag.ImageLength:
                    if (ifd.count == 1 && (ifd.fieldType == TiffFieldType.Short || ifd.fieldType == TiffFieldType.Long))
                        this.setHeight(ifd.valueOffset);
                    break;
                case ExifTag.BitsPerSample:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Short)
                        this.bitsPerSample = ifd.valueOffset;
                    break;
                case ExifTag.Compression:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Short)
                        this.compression = ifd.valueOffset;
                    break;
                case ExifTag.PhotometricInterpretation:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Short)
                        this.photometricInterpretation = ifd.valueOffset;
                    break;
                case ExifTag.StripOffsets:
                    if (ifd.count == 1 && (ifd.fieldType == TiffFieldType.Short || ifd.fieldType == TiffFieldType.Long))
                        this.stripOffsets = ifd.valueOffset;
                    break;
                case ExifTag.Orientation:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Short)
                        this.orientation = ifd.valueOffset;
                    break;
                case ExifTag.SamplesPerPixel:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Short)
                        this.samplesPerPixel = ifd.valueOffset;
                    break;
                case ExifTag.RowsPerStrip:
                    if (ifd.count == 1 && (ifd.fieldType == TiffFieldType.Short || ifd.fieldType == TiffFieldType.Long))
                        this.rowsPerStrip = ifd.valueOffset;
                    break;
                case ExifTag.StripByteCounts:
                    if (ifd.count == 1 && (ifd.fieldType == TiffFieldType.Short || ifd.fieldType == TiffFieldType.Long))
                        this.stripByteCounts = ifd.valueOffset;
                    break;
                case ExifTag.XResolution:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Rational)
                    {
                        Span<long> xRes = stackalloc long[1];
                        ifd.ReadValue(this.stream, this.isBigTiff, xRes);
                        // The rational is packed into one long, with the numerator in the low 32
                        // bits and the denominator in the high 32 bits; 204 over 1 gives 204.
                        this.xResolution = (int)xRes[0] / (double)(int)(xRes[0] >> 32);
                    }
                    break;
                case ExifTag.YResolution:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Rational)
                    {
                        Span<long> yRes = stackalloc long[1];
                        ifd.ReadValue(this.stream, this.isBigTiff, yRes);
                        this.yResolution = (int)yRes[0] / (double)(int)(yRes[0] >> 32);
                    }
                    break;
                case ExifTag.PlanarConfiguration:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Short)
                        this.planarConfiguration = ifd.valueOffset;
                    break;
                case ExifTag.T4Options:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Long)
                        this.t4Options = ifd.valueOffset;
                    break;
                case ExifTag.T6Options:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Long)
                        this.t6Options = ifd.valueOffset;
                    break;
                case ExifTag.ResolutionUnit:
                    if (ifd.count == 1 && ifd.fieldType == TiffFieldType.Short)
                        this.resolutionUnit = ifd.valueOffset;
                    break;
                case ExifTag.BadFaxLines:
                    if (ifd.count == 1 && (ifd.fieldType == TiffFieldType.Short || ifd.fieldType == TiffFieldType.Long))
                        this.badFaxLines = ifd.valueOffset;
                    break;
            }
        }

        // An accepted page must have a positive size, 1 bit per sample, one sample, planar
        // configuration 1, compression 3 or 4, photometric 0 or 1, and a known strip offset and
        // byte count. rowsPerStrip must cover the height so the whole image is one strip. Bit 1 of
        // T4Options and bits 0 and 1 of T6Options must be clear.
        return this.ImageWidth() > 0 && this.ImageLength() > 0 && this.bitsPerSample == 1 && (this.compression == 3 || this.compression == 4) &&
               (this.photometricInterpretation == 0 || this.photometricInterpretation == 1) && this.stripOffsets >= 0 && this.samplesPerPixel == 1 &&
               this.rowsPerStrip >= this.ImageLength() && this.stripByteCounts >= 0 && this.planarConfiguration == 1 && (this.t4Options & 2) == 0 &&
               (this.t6Options & 3) == 0;
    }

    [SpecialName]
    public int HeaderStatus()
    {
        return this.tiffStartFromData;
    }

    [SpecialName]
    public int ImageWidth()
        => this.width;

    private void setWidth(int value)
        => this.width = value;

    [SpecialName]
    public int ImageLength()
        => this.height;

    private void setHeight(int value)
        => this.height = value;

    /// <summary>
    /// Resolution is converted using the page's ResolutionUnit; see ToInches.
    /// </summary>
    [SpecialName]
    public double XResolutionDpi() => ToInches(this.xResolution, this.resolutionUnit);

    [SpecialName]
    public double YResolutionDpi() => ToInches(this.yResolution, this.resolutionUnit);

    /// <summary>
    /// TIFF orientation values start at 1, so the default of 1 maps to ImageTransform value 0.
    /// </summary>
    [SpecialName]
    public ImageTransform Orientation() => (ImageTransform)(this.orientation - 1);

    public byte[] RawData
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Uses the fields set by the last IsSupportedPage call. The pixels are not decoded here: the
    /// raw strip bytes are copied into the stream opened on the context.
    /// </summary>
    public void DecodeStrips(IGraphicsContext context, IPdfAConformance conformance, ArrayPool<byte> arrayPool)
    {
        context.WritePixels(ColorSpaceKind2.Gray, null, null, false);
        context.SetMode(1);

        int k = 0;
        bool encodedByteAlign = false;

        // Group 3 takes k as 0 or 1 from bit 0 of T4Options and byte alignment from bit 2; Group 4
        // uses a k of -1.
        switch (this.compression)
        {
            case 3: // T4Encoding
                k = this.t4Options & 1;
                encodedByteAlign = (this.t4Options & 4) != 0;
                break;
            case 4: // T6Encoding
                k = -1;
                break;
        }

        // One flag tells the stream whether photometric interpretation is 1, and the default
        // badFaxLines of -1 becomes 0.
        using (var encodedData = context.OpenImageStream(k, false, encodedByteAlign, this.ImageWidth(), this.ImageLength(), true, this.photometricInterpretation == 1, Math.Max(this.badFaxLines, 0)))
        {
            // The stream is positioned at the strip and exactly stripByteCounts bytes are copied;
            // the using block disposes the image stream afterwards.
            this.stream.Position = this.stripOffsets;
            StreamExtensions3.CopyBytesTo(this.stream, encodedData, this.stripByteCounts);
        }
    }

    /// <summary>
    /// Searches the whole entry list, not a single page, for an Orientation tag, and returns the
    /// found index through tiffStartFromDataLen. The header start and BigTIFF flag are filled in
    /// either way, and orientation is 0 when no usable short value exists.
    /// </summary>
    internal bool TryGetOrientation(out ushort orientation, out long tiffStartFromFile, out int tiffStartFromDataLen, out bool isBigTiff)
    {
        tiffStartFromFile = this.tiffStartFromFile;
        isBigTiff = this.isBigTiff;

        if (ListSearch.TryFind(this.ifds, ExifTag.Orientation, out tiffStartFromDataLen) && this.ifds[tiffStartFromDataLen].TryGetShort(out orientation))
            return true;

        orientation = 0;
        return false;
    }

    /// <summary>
    /// Unit 2 (inch) passes through. Unit 3 (centimetre) scales by 2.54, so 80 dots per centimetre
    /// becomes 203.2 dpi. Unit 1, any unknown unit and a missing value all yield NaN.
    /// </summary>
    private static double ToInches(double x, int unit)
    {
        if (double.IsNaN(x)) return double.NaN;
        switch (unit)
        {
            case 1:
                return double.NaN;
            case 2:
                return x;
            case 3:
                return x * 2.54;
            default:
                return double.NaN;
        }
    }
}
