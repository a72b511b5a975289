/*
 * Reads bilevel fax pages from a TIFF stream. The constructor rewinds the stream and hands it to
 * TiffDirectoryEntry.bhhq with two lists, which ReadPage later reads as one flat list of directory
 * entries and the index where each page's entries start. ReadPage(index) resets the per-page
 * fields, loads them from that page's entries and reports whether the page is a single-strip,
 * 1-bit, one-sample Group 3 or Group 4 image. DecodeImage then feeds that strip's bytes to a
 * decoder stream from the PixelEncoder, so it relies on whatever the last ReadPage call left in
 * the fields. The reader keeps and reseeks the stream, so the stream must stay open and seekable.
 */
using System;

internal sealed class FaxTiffReader : ImageReaderBase
{
    /// <summary>
    /// GetHeaderLength reports this value when bhhq returns true, and 0 otherwise.
    /// </summary>
    private const int GracePadding = 10;

    private readonly System.IO.Stream stream;
    private readonly bool bigEndian;
    private readonly uint firstDirectoryOffset;
    /// <summary>
    /// Holds the entries of every page back to back; page i runs from directoryStarts[i] up to the
    /// next page's start.
    /// </summary>
    private readonly System.Collections.Generic.List<TiffDirectoryEntry> entries = new System.Collections.Generic.List<TiffDirectoryEntry>();
    private readonly System.Collections.Generic.List<int> directoryStarts = new System.Collections.Generic.List<int>();

    /// <summary>
    /// These per-page fields are overwritten by each ReadPage call, and the getters and DecodeImage
    /// read whatever the latest call left.
    /// </summary>
    private int bitsPerSample;
    private int compression;
    private int photometricInterpretation;
    private int stripOffset;
    private int orientation;
    private int samplesPerPixel;
    private int rowsPerStrip;
    private int stripByteCount;
    private int planarConfiguration;
    private int t4Options;
    private int t6Options;
    private int resolutionUnit;
    private int badFaxLines;
    private double xResolution;
    private double yResolution;
    private readonly int headerLength;
    private int imageWidth;
    private int imageHeight;

    public FaxTiffReader(System.IO.Stream stream)
    {
        // The stream is rewound so the header is parsed from the start whatever position the
        // caller left it at.
        stream.Position = 0;
        this.stream = stream;
        headerLength = TiffDirectoryEntry.bhhq(stream, entries, directoryStarts, out bigEndian, out firstDirectoryOffset) ? GracePadding : 0;
    }

    public bool ReadPage(int index, out bool endOfFile)
    {
        // Only an out-of-range index sets endOfFile; an unsupported page returns false with
        // endOfFile false, so a caller can skip it and try the next index.
        if (index < 0 || index >= directoryStarts.Count)
        {
            endOfFile = true;
            return false;
        }

        endOfFile = false;
        int startEntry = directoryStarts[index];
        // With starts [0, 12, 25] and 40 entries, index 1 covers entries 12 to 24 and index 2
        // covers entries 25 to 39.
        int endEntry = (index + 1 < directoryStarts.Count ?
                        directoryStarts[index + 1] : entries.Count);

        // Defaults are restored first because the fields are shared across pages; without this, a
        // tag missing from this page would keep the previous page's value.
        SetImageWidth(0);
        SetImageHeight(0);
        bitsPerSample = 1;
        compression = 1;
        photometricInterpretation = -1;
        stripOffset = -1;
        orientation = 1;
        samplesPerPixel = 1;
        // An absent RowsPerStrip counts as unlimited, so the single-strip check below passes.
        rowsPerStrip = Int32.MaxValue;
        stripByteCount = -1;
        xResolution = double.NaN;
        yResolution = double.NaN;
        planarConfiguration = 1;
        t4Options = 0;
        t6Options = 0;
        resolutionUnit = 2; // inch
        // -1 marks BadFaxLines as absent; DecodeImage clamps it to 0.
        badFaxLines = -1;

        for (int i = startEntry; i < endEntry; i++)
        {
            TiffDirectoryEntry entry = entries[i];
            TiffTag tag = entry.bhhf;
            switch (tag)
            {
                case TiffTag.ImageWidth:
                    // An entry is taken only when its bhhh is 1 and its type matches; otherwise
                    // the field keeps its default, which for StripOffsets or StripByteCounts makes
                    // the page fail the final check.
                    if (entry.bhhh == 1 &&
                        (entry.bhhg == TiffDataType.Short ||
                        entry.bhhg == TiffDataType.Long))
                    {
                        SetImageWidth(entry.bhhi);
                    }
                    break;
                case TiffTag.ImageLength:
                    if (entry.bhhh == 1 &&
                        (entry.bhhg == TiffDataType.Short ||
                        entry.bhhg == TiffDataType.Long))
                    {
                        SetImageHeight(entry.bhhi);
                    }
                    break;
                case TiffTag.BitsPerSample:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Short)
                    {
                        bitsPerSample = entry.bhhi;
                    }
                    break;
                case TiffTag.Compression:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Short)
                    {
                        compression = entry.bhhi;
                    }
                    break;
                case TiffTag.PhotometricInterpretation:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Short)
                    {
                        photometricInterpretation = entry.bhhi;
                    }
                    break;
                case TiffTag.StripOffsets:
                    if (entry.bhhh == 1 &&
                        (entry.bhhg == TiffDataType.Short ||
                        entry.bhhg == TiffDataType.Long))
                    {
                        stripOffset = entry.bhhi;
                    }
                    break;
                case TiffTag.Orientation:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Short)
                    {
                        orientation = entry.bhhi;
                    }
                    break;
                case TiffTag.SamplesPerPixel:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Short)
                    {
                        samplesPerPixel = entry.bhhi;
                    }
                    break;
                case TiffTag.RowsPerStrip:
                    if (entry.bhhh == 1 &&
                        (entry.bhhg == TiffDataType.Short ||
                        entry.bhhg == TiffDataType.Long))
                    {
                        rowsPerStrip = entry.bhhi;
                    }
                    break;
                case TiffTag.StripByteCounts:
                    if (entry.bhhh == 1 &&
                        (entry.bhhg == TiffDataType.Short ||
                        entry.bhhg == TiffDataType.Long))
                    {
                        stripByteCount = entry.bhhi;
                    }
                    break;
                case TiffTag.XResolution:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Rational)
                    {
                        // The rational comes back as one 64-bit value: the low 32 bits, as a
                        // signed int, are divided by the high 32 bits, so 300 over 1 gives 300.0,
                        // and a zero high half gives infinity or NaN.
                        Span<long> _tempData = stackalloc long[1];
                        entry.bhhk(stream, bigEndian, _tempData);
                        xResolution = (int)_tempData[0] / (double)(int)(_tempData[0] >> 32);
                    }
                    break;
                case TiffTag.YResolution:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Rational)
                    {
                        Span<long> _tempData = stackalloc long[1];
                        entry.bhhk(stream, bigEndian, _tempData);
                        yResolution = (int)_tempData[0] / (double)(int)(_tempData[0] >> 32);
                    }
                    break;
                case TiffTag.PlanarConfiguration:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Short)
                    {
                        planarConfiguration = entry.bhhi;
                    }
                    break;
                case TiffTag.T4Options:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Long)
                    {
                        t4Options = entry.bhhi;
                    }
                    break;
                case TiffTag.T6Options:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Long)
                    {
                        t6Options = entry.bhhi;
                    }
                    break;
                case TiffTag.ResolutionUnit:
                    if (entry.bhhh == 1 &&
                        entry.bhhg == TiffDataType.Short)
                    {
                        resolutionUnit = entry.bhhi;
                    }
                    break;
                case TiffTag.BadFaxLines:
                    if (entry.bhhh == 1 &&
                        (entry.bhhg == TiffDataType.Short ||
                        entry.bhhg == TiffDataType.Long))
                    {
                        badFaxLines = entry.bhhi;
                    }
                    break;
            }
        }

        // A page passes only with one 1-bit sample per pixel, TIFF compression 3 or 4 (Group 3 or
        // Group 4 fax), photometric 0 or 1 (WhiteIsZero or BlackIsZero), chunky planar layout, one
        // strip holding every row, and explicit strip offset and byte count. T4Options bit 1 and
        // T6Options bits 0 and 1 must be clear; in TIFF, T4 bit 1 and T6 bit 1 allow uncompressed
        // mode.
        bool isOk = GetImageWidth() > 0 && GetImageHeight() > 0 &&
            bitsPerSample == 1 &&
            (compression == 3 || compression == 4) &&
            (photometricInterpretation == 0 || photometricInterpretation == 1) &&
            stripOffset >= 0 &&
            samplesPerPixel == 1 &&
            rowsPerStrip >= GetImageHeight() &&
            stripByteCount >= 0 &&
            planarConfiguration == 1 &&
            (t4Options & 2) == 0 &&
            (t6Options & 3) == 0;
        return isOk;
    }

    /// <summary>
    /// Either GracePadding or 0, fixed at construction.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GetHeaderLength()
    {
        return headerLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetImageWidth()
    {
        return imageWidth;
    }

    private void SetImageWidth(int value)
    {
        imageWidth = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetImageHeight()
    {
        return imageHeight;
    }

    private void SetImageHeight(int value)
    {
        imageHeight = value;
    }

    /// <summary>
    /// NaN when XResolution was absent or the unit is neither inch nor centimetre; see ResUnit.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public double GetXResolutionDpi()
    {
        return ResUnit(xResolution, resolutionUnit);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetYResolutionDpi()
    {
        return ResUnit(yResolution, resolutionUnit);
    }

    /// <summary>
    /// Orientation 1 maps to enum value 0 and 8 maps to 7; values outside 1 to 8 are cast
    /// unchecked.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public RotateFlipType GetPixelFormat()
    {
        return (RotateFlipType)(orientation - 1);
    }

    public byte[] IccProfile
    {
        get
        {
            // No embedded color profile support.
            return null;
        }
    }

    /// <summary>
    /// Reads the fields set by the latest ReadPage, so it must follow a ReadPage call that returned
    /// true for the page being decoded.
    /// </summary>
    public void DecodeImage(PixelEncoder image, PixelFrame rect,
                                         System.Buffers.ArrayPool<byte> bufferPool)
    {
        image.__n9663435e0612b79ad62e8b36(ColorSpaceKind.Gray,
                                   null,
                                   null,
                                   false);

        image.__n766f3bbba71a5de57d1f4743(1);

        // For Group 3 the option value is T4Options bit 0 (two-dimensional coding in TIFF) and
        // noLookback is bit 2 (fill bits); Group 4 passes -1; any other compression keeps 0,
        // though ReadPage rejects those.
        int options = 0;
        bool noLookback = false;
        switch (this.compression)
        {
            case 3:
                options = (int)(t4Options & 1);
                noLookback = (t4Options & 4) != 0;
                break;
            case 4:
                options = -1;
                break;
        }

        // The decoder stream gets the page size, whether the image is BlackIsZero, and the
        // bad-line count with -1 turned into 0; it is disposed once the copy finishes.
        using (System.IO.Stream dest = image.__n9685090154ed64dd647fe6df(options,
                                                        false,
                                                        noLookback,
                                                        GetImageWidth(),
                                                        GetImageHeight(),
                                                        true,
                                                        photometricInterpretation == 1,
                                                        Math.Max(badFaxLines, 0)))
        {
            // Seeks to the single strip and hands stripByteCount to CopyPartTo as the amount to
            // copy into the decoder.
            stream.Position = stripOffset;
            StreamExtensions5.CopyPartTo(stream, dest, stripByteCount);
        }
    }

    /// <summary>
    /// offset and big are filled even on failure; type is 0 when ListSearch.vrx finds no
    /// Orientation entry or entries[count].bhhl fails. The search is given the entries of every
    /// page, not one page.
    /// </summary>
    internal bool TryGetOrientation(out ushort type,
             out long offset,
             out int count,
             out bool big)
    {
        offset = firstDirectoryOffset;
        big = bigEndian;

        if (
            ListSearch.vrx<TiffDirectoryEntry, TiffTag>(
                entries, TiffTag.Orientation, out count))
        {
            if (entries[count].bhhl(out type))
            {
                return true;
            }
        }

        type = 0;
        return false;
    }

    /// <summary>
    /// Converts to dots per inch: unit 2 is already per inch, unit 3 is per centimetre so 80
    /// becomes 203.2, and unit 1 (no absolute unit) or any other value gives NaN.
    /// </summary>
    private static double ResUnit(double res, int unit)
    {
        if (double.IsNaN(res))
        {
            return double.NaN;
        }
        switch (unit)
        {
            case 1:
                return double.NaN;
            case 2:
                return res; // DPI
            case 3:
                return res * 2.54; // Centimeter
        }
        return double.NaN;
    }
}
