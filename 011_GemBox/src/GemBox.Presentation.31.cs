/*
 * Reads 8-bit single-channel grayscale raster data from a stream that has a text header followed
 * by raw pixel bytes, and holds a page's resources. It also provides a geometry piece for
 * annotation layout, parses PDF file structure, and gives a version-checked view over a text
 * object's glyph list. The parser covers stream objects, indirect object bodies, cross-reference
 * tables, the leading header and the trailing startxref offset, each with strict and lenient
 * paths. It shares three pieces of state: raw mode, the current object id and an optional
 * deferred-write set. Disposable scopes swap each one in and restore it, so nested reads unwind in
 * order. Raw mode makes reads skip decoding filters, ApplyFilter hands the current object id to
 * the filter, and the deferred-write set re-reads selected dictionary entries with filtering when
 * it is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// The constructor parses the whole header and leaves the reader positioned for random access.
/// After that, ReadRegion serves any rectangle by seeking to each row. It assumes one byte per
/// pixel stored row by row.
/// </summary>
internal sealed class PgmImageReader : ImageSourceBase
{
    /// <summary>
    /// The reader owns this stream and closes it in Dispose, including streams opened by the
    /// convenience constructors.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Counts the header bytes consumed through ReadByte. After the constructor it equals the
    /// offset of the first pixel byte, and ReadRegion adds every row seek to it.
    /// </summary>
    private int position;
    private int bitsPerComponent;
    /// <summary>
    /// Reused across ReadRegion calls and only replaced when a wider region needs more room, so it
    /// may be longer than the current row.
    /// </summary>
    private byte[] lineBuffer;
    /// <summary>
    /// A reusable grid that stands in for caller regions whose rank isn't 3. It is repositioned in
    /// place rather than reallocated on each call.
    /// </summary>
    private IntPixelGrid pixelGrid;

    /// <summary>
    /// Both convenience constructors open a stream through ByteConverter.Streams.Open and pass it
    /// to the stream constructor, which takes ownership of it.
    /// </summary>
    public PgmImageReader(DataSource source)
        : this(ByteConverter.Streams.Open(source, StringTable.GetString(-1060724552)))
    { }

    public PgmImageReader(string fileName)
        : this(ByteConverter.Streams.Open(fileName, StringTable.GetString(-1060724552)))
    { }

    /// <summary>
    /// The header fields must be read in exactly this order. Each step starts where the previous
    /// one stopped, and each whitespace skip seeks the stream back to the first byte of the next
    /// number.
    /// </summary>
    public PgmImageReader(Stream stream)
    {
        this.stream = stream;

        // Throws ArgumentException if the first two bytes don't match, so no reader is built for
        // other formats.
        ReadMagicNumber();
        SkipWhitespaceAndComments();
        ImageWidth = ReadNumber();
        SkipWhitespaceAndComments();
        ImageHeight = ReadNumber();
        SkipWhitespaceAndComments();
        // The third header number is parsed only to move past it. Its value is discarded, and
        // samples are always treated as 8 bits in one component.
        ReadNumber();

        ComponentCount = 1;
        bitsPerComponent = 8;
    }

    /// <summary>
    /// The value to subtract from each grayscale sample
    /// </summary>
    public static int SampleOffset = 128;

    /// <summary>
    /// Leaves stream null, so the reader can't be used again after this call.
    /// </summary>
    public override void Dispose()
    {
        stream.Dispose();
        stream = null;
    }

    /// <summary>
    /// Only component 0 exists, so any other index is rejected here, as in GetComponentOffset and
    /// HasTransparency.
    /// </summary>
    public override int GetBitsPerComponent(int component)
    {
        if (component != 0)
            throw new ArgumentException();

        return bitsPerComponent;
    }

    public override int GetComponentOffset(int component)
    {
        if (component != 0)
            throw new ArgumentException();
        return 0;
    }

    /// <summary>
    /// Fills a Width×Height int array with offset-adjusted samples, reading one stored row per
    /// region row, and returns the region that holds the data.
    /// </summary>
    public override ContentNode ReadRegion(ContentNode region, int component)
    {
        if (component != 0)
            throw new ArgumentException();

        // A region of any other rank is swapped for the reader's own IntPixelGrid. Callers must
        // use the returned node, not the one they passed in.
        if (region.GetRank() != 3)
        {
            if (pixelGrid == null)
                pixelGrid = new IntPixelGrid(region.X, region.Y, region.Width, region.Height);
            else
            {
                pixelGrid.X = region.X;
                pixelGrid.Y = region.Y;
                pixelGrid.Width = region.Width;
                pixelGrid.Height = region.Height;
            }
            region = pixelGrid;
        }

        int row;

        int[] samples = (int[])region.GetData();

        // The existing data array is kept when it is large enough. A longer one keeps its extra
        // tail, and a null or short one is replaced and attached to the region.
        if (samples == null || samples.Length < region.Width * region.Height)
        {
            samples = new int[region.Width * region.Height];
            region.SetData(samples);
        }

        if (lineBuffer == null || lineBuffer.Length < region.Width)
            lineBuffer = new byte[region.Width];

        try
        {
            // rowEnd is exclusive. For Y=2 and Height=3, rows 2, 3 and 4 are read.
            int rowEnd = region.Y + region.Height;
            for (row = region.Y; row < rowEnd; ++row)
            {
                // Rows are stored back to back, ImageWidth bytes each, after the header. With
                // position 15, ImageWidth 640, row 2 and X 10, the seek goes to 15 + 1280 + 10 =
                // 1305.
                stream.Seek(position + row * ImageWidth + region.X, SeekOrigin.Begin);
                stream.Read(lineBuffer, 0, region.Width);

                // Starts at the last sample of this row in the output. With Y=2, Width=4 and row
                // 3, index runs from 1*4+3=7 down to 4, matching columns 3 down to 0.
                int index = (row - region.Y) * region.Width + region.Width - 1;
                for (int column = region.Width - 1; column >= 0; --column, --index)
                {
                    // Each byte 0..255 becomes a signed sample once SampleOffset is subtracted.
                    samples[index] = (lineBuffer[column] & 0xFF) - SampleOffset;
                }
            }
        }
        catch (IOException ioe)
        {
            // An I/O failure is reported, not thrown, and the method continues. Rows after the
            // failing one keep whatever values the array already had.
            ErrorReporter.Report(ioe);
        }

        region.IsProgressive = false;

        // Offset 0 and ScanWidth equal to Width mark the data as a tightly packed array that
        // starts at index 0.
        region.Offset = 0;
        region.ScanWidth = region.Width;

        return region;
    }

    /// <summary>
    /// There is no separate fallback path: it reads the same way as ReadRegion.
    /// </summary>
    public override ContentNode ReadRegionFallback(ContentNode region, int component)
    {
        return ReadRegion(region, component);
    }

    private byte ReadByte()
    {
        // position is incremented before reading, so the counter stays aligned with the stream
        // even on the call that throws.
        position++;
        // At end of stream ReadByte returns -1, which ends the header with an error.
        int value = stream.ReadByte();
        if (value < 0)
        {
            throw new EndOfStreamException();
        }
        return (byte)value;
    }

    /// <summary>
    /// Compares the first two bytes against the expected header signature one at a time and stops
    /// at the first mismatch.
    /// </summary>
    private void ReadMagicNumber()
    {
        byte[] magicNumber = new byte[] { 0x50, 0x35 };
        for (int i = 0; i < 2; i++)
        {
            byte o = ReadByte();
            if (o != magicNumber[i])
            {
                // A mismatch in the second byte with value 0x32 gets its own error message. Every
                // other mismatch gets the generic one.
                if (i == 1 && o == 0x32)
                {
                    throw new ArgumentException(StringTable.GetString(-1060662120));
                }
                else
                {
                    throw new ArgumentException(StringTable.GetString(-1060662061));
                }
            }
        }
    }

    /// <summary>
    /// Consumes tabs, LF, CR and spaces, and '#' comments up to and including their line end, until
    /// a byte of another kind is read.
    /// </summary>
    private void SkipWhitespaceAndComments()
    {
        bool contin = false;
        while (!contin)
        {
            byte tmp = ReadByte();

            if (tmp == 0x23)
            {
                // A '#' comment runs to the next CR or LF.
                for (; tmp != 0x0A && tmp != 0x0D; tmp = ReadByte()) ;
            }
            else if (tmp != 0x09 && tmp != 0x0A && tmp != 0x0D && tmp != 0x20)
            {
                contin = true;
            }
        }
        // The loop has already consumed the first significant byte. Stepping position back and
        // seeking there lets ReadNumber read that byte again.
        position--;
        stream.Seek(position, SeekOrigin.Begin);
    }

    /// <summary>
    /// Accumulates decimal digits until a space, LF, tab or CR, and consumes that terminator. For
    /// "640 ", ret goes 6, 64, 640.
    /// </summary>
    private int ReadNumber()
    {
        int ret = 0;
        byte tmp = 0;

        tmp = ReadByte();
        for (; tmp != 0x20 && tmp != 0x0A && tmp != 0x09 && tmp != 0x0D; tmp = ReadByte())
        {
            ret = ret * 10 + tmp - 0x30;
        }

        return ret;
    }

    public override bool HasTransparency(int component)
    {
        if (component != 0)
            throw new ArgumentException();
        return false;
    }

    /// <summary>
    /// Joins table strings with the image width, the height and the stream's own ToString output.
    /// </summary>
    public override string ToString()
    {
        return StringTable.GetString(-1060662220) + ImageWidth.ToString() + StringTable.GetString(-1060723277)
            + ImageHeight.ToString() + StringTable.GetString(-1060662241) + stream.ToString();
    }
}

/// <summary>
/// An immutable holder built once. The getters return the same instances passed to the constructor,
/// and the list getters expose the arrays as fixed-size ILists, so Add or Remove throws
/// NotSupportedException.
/// </summary>
internal sealed class PageResourceSet
{
    private readonly int index;
    private readonly ResourceDictionary3 resources;
    private readonly IList<Certificate> colorSpaces;
    private readonly IList<EncodedSegment> fontEntries;
    private readonly byte[] data;

    internal PageResourceSet(int index, ResourceDictionary3 resources, Certificate[] colorSpaces, EncodedSegment[] fontEntries, byte[] data)
    {
        this.index = index;
        this.resources = resources;
        this.colorSpaces = colorSpaces;
        this.fontEntries = fontEntries;
        this.data = data;
    }

    public int GetIndex()
    {
        return index;
    }

    public ResourceDictionary3 GetResources()
    {
        return resources;
    }

    public IList<Certificate> GetColorSpaces()
    {
        return colorSpaces;
    }

    public IList<EncodedSegment> GetFontEntries()
    {
        return fontEntries;
    }

    internal byte[] GetData()
    {
        return data;
    }
}

/// <summary>
/// A bounded piece of a curve for annotation layout. bounds and origin hold its geometry, and the
/// intersection and advance work is handed to GeometryOps with this instance.
/// </summary>
internal sealed class CurveSegment2 : AnnotationCollection, IBoundedShape
{
    private Bounds3 bounds;
    private Bounds3 origin;
    private List<Annotation4> annotations;
    private AnnotationCollection parent;

    /// <summary>
    /// The third bounds value is start + extent + pieceLength, so start 10, extent 5 and
    /// pieceLength 2 give 17. A start of double.MaxValue is passed through unchanged instead of
    /// being added to.
    /// </summary>
    public CurveSegment2(double start, double extent, double pieceLength)
    {
        bounds = new Bounds3(-extent, 0d, start != double.MaxValue ? start + extent + pieceLength : start, 0d);
        // origin holds only start as its first coordinate, and GetWidth and GetHeight in the
        // IBoundedShape members read from it.
        origin = new Bounds3(new PageSize(start, 0d));
    }

    public AnnotationCollection GetParent()
    {
        return parent;
    }

    public void SetParent(AnnotationCollection shape)
    {
        parent = shape;
    }

    public bool HasConstraints
    {
        // Checks the field directly instead of calling GetAnnotations, so asking the question
        // never allocates the list.
        get { return annotations != null && annotations.Count > 0; }
    }

    /// <summary>
    /// Creates the list on first request. Callers receive the live list, and anything they add
    /// shows up in HasConstraints.
    /// </summary>
    List<Annotation4> AnnotationCollection.GetAnnotations()
    {
        if (annotations == null)
        {
            annotations = new List<Annotation4>();
        }
        return annotations;
    }

    Bounds3 AnnotationCollection.Advance(in Bounds3 geometry, double parameter)
    {
        return GeometryOps.Advance(this, in geometry, parameter);
    }

    bool AnnotationCollection.TryIntersect(in Bounds3 geometry, bool extendLine, out double? parameter, out bool closePoint, out Bounds3 remainingGeometry)
    {
        return GeometryOps.TryIntersect(this, geometry, extendLine, out parameter, out closePoint, out remainingGeometry);
    }

    bool AnnotationCollection.TryIntersectBackward(in Bounds3 geometry, bool extendLine, out double? parameter, out bool closePoint, out Bounds3 remainingGeometry)
    {
        return GeometryOps.TryIntersectBackward(this, in geometry, extendLine, out parameter, out closePoint, out remainingGeometry);
    }

    Bounds3 IBoundedShape.GetBounds()
    {
        return bounds;
    }

    void IBoundedShape.SetBounds(Bounds3 value)
    {
        bounds = value;
    }

    Bounds3 IBoundedShape.GetOrigin()
    {
        return origin;
    }

    void IBoundedShape.SetOrigin(Bounds3 value)
    {
        origin = value;
    }

    double IBoundedShape.GetHeight()
    {
        return origin.GetHeight();
    }

    double IBoundedShape.GetWidth()
    {
        return origin.GetWidth();
    }

    bool IBoundedShape.IsRelevant(Annotation4 annotation)
    {
        // An annotation takes part only when it is visible and its owner's style isn't empty.
        return annotation.IsVisible() && !annotation.GetOwner().GetStyle().IsEmpty();
    }

    Bounds3 IBoundedShape.GetLimits(Annotation4 annotation)
    {
        // Takes the horizontal extent from bounds and the top from origin, and uses
        // double.MaxValue as the last value, leaving that dimension open.
        return new Bounds3(bounds.GetLeft(), origin.GetTop(), bounds.GetWidth(), double.MaxValue);
    }

    IBoundedShape IBoundedShape.GetRoot()
    {
        // Goes up one level only: it returns the direct parent if one is set, otherwise this
        // piece.
        return GetParent() ?? this;
    }
}

/// <summary>
/// A PDF reader built on RegionMapper. It reads stream dictionaries and their data ranges, indirect
/// objects at given offsets, xref tables entry by entry, and the file's header and trailer offset.
/// Passing IsLenient in the options turns on recovery paths for malformed input.
/// </summary>
internal sealed class CrossReferenceParser : RegionMapper
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool rawMode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CrossReferenceParser.DeferredWriteSet deferredWrites;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ColumnIndex currentObjectId;

    internal CrossReferenceParser(Stream stream, ParseOptions options)
        : base(new PeekableStreamReader(stream, true), options)
    { }

    /// <summary>
    /// The two header patterns are searched forward from the start of the stream. The lenient one
    /// is chosen whenever IsLenient is set.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Regex headerPattern = RegexFactory.CreateRegex(StringTable.GetString(-1061118242), RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Regex lenientHeaderPattern = RegexFactory.CreateRegex(StringTable.GetString(-1061118035), RegexOptions.ExplicitCapture | RegexOptions.CultureInvariant);

    /// <summary>
    /// The trailer patterns use RightToLeft, so a search from the end of the stream finds the last
    /// occurrence first.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Regex trailerPattern = RegexFactory.CreateRegex(StringTable.GetString(-1061118194), RegexOptions.ExplicitCapture | RegexOptions.RightToLeft | RegexOptions.CultureInvariant);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Regex lenientTrailerPattern = RegexFactory.CreateRegex(StringTable.GetString(-1061118125), RegexOptions.ExplicitCapture | RegexOptions.RightToLeft | RegexOptions.CultureInvariant);

    /// <summary>
    /// Used only by ReadStreamObject's lenient recovery when the declared stream length doesn't
    /// land on the keyword expected after the data.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Regex streamEndPattern = RegexFactory.CreateRegex(StringTable.GetString(-1061121854), RegexOptions.CultureInvariant);

    public ParseOptions GetOptions()
    {
        return (ParseOptions)GetOptionsCore();
    }

    internal RegionMapper.ReadSpan BeginObjectRead(Document4 document)
    {
        return BeginSpan(document, document.Reference);
    }

    /// <summary>
    /// The scope is created before rawMode is set, so it captures the previous value, and disposing
    /// it restores that value even in nested use.
    /// </summary>
    internal CrossReferenceParser.RawModeScope EnterRawMode()
    {
        CrossReferenceParser.RawModeScope result = new CrossReferenceParser.RawModeScope(this);
        rawMode = true;
        return result;
    }

    /// <summary>
    /// Replaces any set already installed. The set's own Dispose clears the field again.
    /// </summary>
    internal CrossReferenceParser.DeferredWriteSet BeginDeferredWrites(BinarySequence[] objects)
    {
        return deferredWrites = new CrossReferenceParser.DeferredWriteSet(this, objects);
    }

    internal CrossReferenceParser.ReadContextScope EnterTokenMode()
    {
        return EnterTokenMode(ColumnIndex.None);
    }

    /// <summary>
    /// The scope captures the old object id before it is overwritten, so disposal restores it.
    /// </summary>
    private CrossReferenceParser.ReadContextScope EnterTokenMode(ColumnIndex objectId)
    {
        CrossReferenceParser.ReadContextScope result = new CrossReferenceParser.ReadContextScope(this);
        currentObjectId = objectId;
        return result;
    }

    /// <summary>
    /// Entries whose key is in the deferred set are recorded with their start position and then
    /// read in raw mode, so no filter is applied on this first pass. DeferredWriteSet.Dispose
    /// re-reads them later.
    /// </summary>
    protected override NamedValue ReadEntry(PdfDictionary dictionary, BinarySequence key)
    {
        NamedValue result;
        if (deferredWrites != null && deferredWrites.ContainsObject(key))
        {
            using (CrossReferenceParser.RawModeScope _ = EnterRawMode())
            {
                // The position must be recorded before base.ReadEntry advances the reader, because
                // the deferred re-read maps back to exactly this spot.
                deferredWrites.Record(dictionary, key, GetPosition());
                result = base.ReadEntry(dictionary, key);
            }
        }
        else
        {
            return base.ReadEntry(dictionary, key);
        }

        return result;
    }

    /// <summary>
    /// Parses a stream object after its dictionary. It finds where the data starts, skips the
    /// declared length, checks for the keyword after the data, and stores the data as a byte range
    /// to be read later.
    /// </summary>
    protected override PdfStream ReadStreamObject(PdfDictionary dictionary)
    {
        ExpectKeyword(StringTable.GetString(-1060723926), 27);

        PdfStream pdfStream = PdfStream.CreateFromDictionary(dictionary);

        long dataStart = ReadStreamDataStart();

        // Skips over the data without reading it. Only the range is kept, and ReadStreamData
        // fetches the bytes on demand.
        long dataLength = GetDeclaredLength(pdfStream);
        SkipStreamData(dataLength);

        long dataEnd;
        // In lenient mode, if the keyword expected after the data doesn't follow, the pattern is
        // searched from the data start to the end of the file. A match fixes the length: with
        // dataStart 1000 and a match at 1350, Length becomes 350.
        if (!MatchKeyword(StringTable.GetString(-1061121994), true) && GetOptions().IsLenient
            && FindPattern(streamEndPattern, dataStart, SeekOrigin.Begin, 12, GetBaseStream().Length - dataStart, 1024, out dataEnd).Success)
        {
            // The Length entry is rewritten inside a deferral scope, and the local dataLength is
            // updated too, so the stored range matches the corrected value.
            using (DataNode2.DeferralScope _ = dictionary.BeginDeferral())
            {
                dictionary[PdfStream.LengthKey.ToName()] = PdfInteger.Create(dataLength = dataEnd - dataStart);
            }

            SetPosition(dataEnd);
            SkipWhitespace();
        }

        ExpectKeyword(StringTable.GetString(-1061121994), 27);

        // The data range uses the final dataLength, which is either the declared one or the
        // lenient correction.
        pdfStream.PayloadData = new StreamData(pdfStream.GetFilterParms(), pdfStream.GetFilter()) { Range = new ByteRange(dataStart, dataLength) };

        OnStreamRead(pdfStream);
        return pdfStream;
    }

    /// <summary>
    /// Returns the stream's Length entry when it is a direct or indirect integer. Indirect values
    /// are resolved in token mode with no object id. Otherwise it falls back to the stream's own
    /// data length.
    /// </summary>
    private long GetDeclaredLength(PdfStream pdfStream)
    {
        PdfValue value;
        if (pdfStream.GetDictionary().TryGetValue(PdfStream.LengthKey.ToName(), out value))
        {
            if (value.IsIndirect())
            {
                using (CrossReferenceParser.ReadContextScope _ = EnterTokenMode())
                {
                    IndirectObject valueOwner = (IndirectObject)value;
                    // An indirect Length with no owning dictionary can't be resolved, so this
                    // throws.
                    if (valueOwner.OwningDictionary == null)
                        throw new LinkedHelpException(StringTable.GetString(-1061122042), 464);

                    value = valueOwner.GetValue();
                }
            }

            if (value.GetObjectKind() == ValueKind.Number
                && value is PdfInteger integer)
            {
                return integer.ToInt64();
            }
        }

        return pdfStream.GetDataLength();
    }

    /// <summary>
    /// Reads the byte range for a stream without disturbing the file position, then decodes it
    /// through the resource's filter unless raw mode is on.
    /// </summary>
    internal ParseResult2 ReadStreamData(long offset, long length, PdfStream pdfStream, ResourceWrapper resource)
    {
        Stream fileStream = GetBaseStream();

        long originalPosition = fileStream.Position;
        fileStream.Position = offset;

        // Clamps the read to the bytes that actually exist. With file length 500, offset 450 and
        // length 100, 50 bytes are read. An offset past the end or a negative length gives an
        // empty array.
        long available = Math.Max(0L, fileStream.Length - offset);
        byte[] data = new byte[Math.Min(Math.Max(0L, length), available)];
        fileStream.Read(data, 0, data.Length);

        // The original position is restored so parsing that is in progress elsewhere isn't moved
        // by this out-of-band read.
        fileStream.Position = originalPosition;

        if (rawMode)
        {
            return ParseResult2.FromBytes(data);
        }

        IStreamFilter filterHelper = resource.GetFilter();

        if (filterHelper != null)
        {
            int originalOffset = 0;
            int originalCount = data.Length;

            byte[] updatedData;
            int updatedOffset;
            int updatedCount;

            if (filterHelper.TryProcess(
                StreamAccess.Read, pdfStream.GetParentObject().GetFlags(), data, originalOffset,
                originalCount, pdfStream, GetOptions().IsLenient, out updatedData, out updatedOffset,
                out updatedCount))
            {
                // When decoding changes the byte count, the stream's Length entry is updated to
                // match.
                if (updatedCount != originalCount)
                {
                    using (DataNode2.DeferralScope _ = pdfStream.GetDictionary().BeginDeferral())
                    {
                        pdfStream.GetDictionary()[PdfStream.LengthKey.ToName()] = PdfInteger.Create(updatedCount);
                    }
                }

                if (updatedData != data)
                {
                    // A result no bigger than the input is copied back into data at offset 0. A
                    // larger result gets a new exact-size array. Either way the returned segment
                    // starts at 0.
                    if (updatedCount <= originalCount)
                    {
                        Buffer.BlockCopy(updatedData, updatedOffset, data, originalOffset, updatedCount);
                        originalCount = updatedCount;
                    }
                    else
                    {
                        var pObject = new byte[updatedCount];
                        Buffer.BlockCopy(updatedData, updatedOffset, pObject, 0, updatedCount);
                        data = pObject;
                        originalCount = updatedCount;
                    }
                }
                else
                {
                    // A filter that worked in place on the same array may have moved the start, so
                    // its offset and count are adopted as they are.
                    originalOffset = updatedOffset;
                    originalCount = updatedCount;
                }

                // ByteSegment receives start and end, not start and length. Offset 0 with count
                // 120 gives 0..120.
                return ParseResult2.FromSegment(new ByteSegment(originalOffset, originalOffset + originalCount, data));
            }
        }

        return ParseResult2.FromBytes(data);
    }

    internal bool IsFilterRequired(PdfStream pdfStream, ResourceWrapper resource)
    {
        if (rawMode)
        {
            return false;
        }

        IStreamFilter filterHelper = resource.GetFilter();
        return filterHelper != null && filterHelper.RequiresProcessing(pdfStream);
    }

    /// <summary>
    /// Decodes a token slice with the current context's filter, tagging it with currentObjectId. A
    /// new slice is built only when the filter actually changed the buffer, offset or count.
    /// </summary>
    protected override TextSlice ApplyFilter(TextSlice slice)
    {
        if (rawMode)
        {
            return slice;
        }

        IStreamFilter filter = FilterContext.GetCurrent().GetFilter();
        if (filter != null)
        {
            byte[] data = slice.source.Data;
            int originalOffset = slice.start;
            int originalCount = slice.end - slice.start;

            if (filter.TryProcess(
                StreamAccess.Read, currentObjectId, data, originalOffset,
                originalCount, null, GetOptions().IsLenient, out byte[] updatedData, out int updatedOffset, out int updatedCount))
            {
                if (updatedData != data || updatedOffset != originalOffset || updatedCount != originalCount)
                {
                    return ReplaceSlice(slice, updatedData, updatedOffset, updatedCount);
                }
            }
        }

        return slice;
    }

    /// <summary>
    /// Finds the first data byte after the stream keyword. LF ends the line. In strict mode CR must
    /// lead to LF, because the CR is consumed and the loop goes round again. In lenient mode a lone
    /// CR ends the line and spaces are skipped.
    /// </summary>
    private long ReadStreamDataStart()
    {
        while (true)
        {
            switch (Peek())
            {
                // CR
                case 13:
                    Read();
                    if (!GetOptions().IsLenient)
                        continue;

                    if (Peek() == 10)
                        continue;

                    return GetPosition();

                // LF
                case 10:
                    Read();
                    return GetPosition();

                // SPACE
                case 32:
                    if (GetOptions().IsLenient)
                    {
                        SkipSpaces();
                        continue;
                    }
                    break;
            }

            ReportUnexpected(StringTable.GetString(-1061121964), Peek(), StringTable.GetString(-1061121668), 27);
        }
    }

    /// <summary>
    /// Jumps past the data and consumes one optional line end after it: LF, CR, or CR followed by
    /// LF.
    /// </summary>
    private void SkipStreamData(long length)
    {
        SetPosition(GetPosition() + length);

        int c = Peek();
        if (c == 10)
        {
            Read();
        }
        else if (c == 13)
        {
            Read();
            if (Peek() == 10)
                Read();
        }
    }

    /// <summary>
    /// Reads the indirect object at offset into value. Both the read span and the mapped region are
    /// released before the method returns.
    /// </summary>
    internal void WriteObjectAt(long offset, IndirectObject value)
    {
        using (RegionMapper.ReadSpan _ = BeginSpan(value))
        {
            using (RegionMapper.MappedRegion _2 = MapAt(offset))
            {
                ReadObjectBody(value, GetOptions().IsLenient);
            }
        }
    }

    /// <summary>
    /// With proc set, the region from MapAt is not disposed, so it stays in effect after the body
    /// is read. Otherwise it is scoped to the read, as in WriteObjectAt.
    /// </summary>
    internal void WriteObjectAtConditional(long offset, IndirectObject value, bool proc)
    {
        using (CrossReferenceParser.ReadContextScope _ = EnterTokenMode())
        {
            if (proc)
            {
                MapAt(offset);
                ReadObjectBody(value, GetOptions().IsLenient);
            }
            else
            {
                using (RegionMapper.MappedRegion _2 = MapAt(offset))
                {
                    ReadObjectBody(value, GetOptions().IsLenient);
                }
            }
        }
    }

    private void ReadObjectBody(IndirectObject value, bool lenient)
    {
        // The object's own id, parsed from its header, becomes currentObjectId while its content
        // is parsed, so filters see the right id. The previous id comes back afterwards.
        using (CrossReferenceParser.ReadContextScope _ = EnterTokenMode(ReadObjectId()))
        {
            SetObjectValue(value, ReadObjectContent(value, true, lenient));
        }
    }

    private PdfValue ReadObjectContent(IndirectObject value, bool gjszso, bool lenient)
    {
        SkipWhitespace();

        PdfValue result = ParseValue(value, true);

        SkipWhitespace();
        // Lenient mode tolerates a missing closing keyword. Strict mode requires it.
        if (lenient)
        {
            MatchKeyword(StringTable.GetString(-1061121675), false);
            return result;
        }

        ExpectKeyword(StringTable.GetString(-1061121675), 29);
        return result;
    }

    internal ColumnIndex ReadObjectIdAt(long offset)
    {
        using (RegionMapper.MappedRegion _ = MapAt(offset)) return ReadObjectId();
    }

    /// <summary>
    /// Reads "number generation keyword". Leading whitespace is allowed only in lenient mode. For
    /// example, "12 0" gives ColumnIndex(12, 0).
    /// </summary>
    internal ColumnIndex ReadObjectId()
    {
        if (GetOptions().IsLenient)
        {
            SkipWhitespace();
        }

        int objNumber = ReadInt32();
        SkipWhitespace();

        int nGeneration = ReadInt32();
        SkipWhitespace();

        ExpectKeyword(StringTable.GetString(-1060871092), 29);

        return new ColumnIndex(objNumber, nGeneration);
    }

    /// <summary>
    /// Reads the subsection headers after the xref keyword and collects their entry ranges. In
    /// strict mode, or when no probe finds a badly ended entry, entries are skipped by their fixed
    /// 20-byte size and left for later reads.
    /// </summary>
    internal XrefTable ReadXrefTable()
    {
        if (GetOptions().IsLenient)
        {
            SkipWhitespace();
        }

        ExpectKeyword(StringTable.GetString(-1061121718), 48);
        SkipWhitespace();

        List<XrefSection> sections = new List<XrefSection>();
        while (true)
        {
            int ch = Peek();
            // Casting to uint makes any character below '0', including -1 at end of stream, wrap
            // to a large value. So the loop continues only on a digit, which starts another
            // subsection.
            if ((uint)(ch - 48) > 9)
                break;

            XrefSection section = ReadSubsectionHeader();
            sections.Add(section);

            if (GetOptions().IsLenient && section.Count > 0)
            {
                bool xrefValid = false;
                // An entry's 10-digit offset, space, 5-digit generation, space and kind letter
                // take 18 bytes, so the line end of entry i sits at section offset + 18 + 20*i.
                long newOffset = GetPosition() + 18;

                for (var index = 0; index < section.Count; index++)
                {
                    SetPosition(newOffset);
                    // CheckEntryEnd(true) returns false after consuming a proper two-byte ending,
                    // and true as soon as an entry's ending breaks that form.
                    if (CheckEntryEnd(true))
                    {
                        xrefValid = true;
                        break;
                    }

                    newOffset += 20;
                }

                // If any entry isn't a regular 20-byte one, all entries are re-read one after
                // another from the section start, and whitespace is skipped between them.
                if (xrefValid)
                {
                    SetPosition(section.GetOffset());

                    for (int i = 0; i < section.Count; i++)
                        section.SetEntry(i, ReadXrefEntry(false));
                }
            }
            else
            {
                // Regular entries are skipped by arithmetic. With count 5, the position moves 100
                // bytes.
                SetPosition(GetPosition() + section.Count * 20);
            }

            if (GetOptions().IsLenient)
            {
                SkipWhitespace();
            }
        }

        // In lenient mode, a table whose first subsection claims to start at object 1 is checked.
        // If its first entry is a free entry with offset 0 and generation 65535, the subsection is
        // renumbered to start at 0 with the same count and offset.
        if (GetOptions().IsLenient && sections.Count > 0 && sections[0].FirstObjectNumber == 1)
        {
            var firstSection = sections[0];
            XrefEntry firstEntry;
            firstSection.SetEntry(0, firstEntry = ReadXrefEntryAt(firstSection.GetOffset()));

            if (firstEntry.GetKind() == EntryKind.Free && firstEntry.GetOffset() == 0L && firstEntry.Generation == 65535)
            {
                sections[0] = new XrefSection(0, firstSection.Count, firstSection.GetOffset());
            }
        }

        // The fixed entry size of 20 is handed to the table so it can locate entries it hasn't
        // read yet.
        return new XrefTable(sections, true, 20);
    }

    private XrefSection ReadSubsectionHeader()
    {
        int firstIndex;
        if (GetOptions().IsLenient)
        {
            firstIndex = ReadInt32Until(StringTable.GetString(-1061112205), StringTable.GetString(-1061121699), 48);
            SkipWhitespace();
        }
        else
        {
            firstIndex = ReadInt32Until(StringTable.GetString(-1060707010), StringTable.GetString(-1061121699), 48);
            ExpectSeparator(StringTable.GetString(-1061121699), 48);
        }

        int count = ReadInt32Until(StringTable.GetString(-1061112205), StringTable.GetString(-1061121699), 48);
        SkipWhitespace();

        // The section's offset is the position just after its header, which is where its first
        // entry begins.
        return new XrefSection(firstIndex, count, GetPosition());
    }

    internal XrefEntry ReadXrefEntryAt(long offset)
    {
        using (RegionMapper.MappedRegion _ = MapAt(offset)) return ReadXrefEntry(true);
    }

    /// <summary>
    /// Reads exactly 10 offset digits and 5 generation digits. The offset needs a long because 10
    /// digits can exceed int. For example, "0000012345 00000 n" gives offset 12345, generation 0
    /// and kind Table.
    /// </summary>
    private XrefEntry ReadXrefEntry(bool strict)
    {
        long objectOffset = 0L;
        for (int i = 0; i < 10; i++)
        {
            objectOffset = objectOffset * 10 + ReadDigit();
        }

        ExpectEntrySeparator();

        int generation = 0;
        for (int i = 0; i < 5; i++)
        {
            generation = generation * 10 + ReadDigit();
        }

        ExpectEntrySeparator();

        EntryKind state = ReadEntryKind();

        // Strict reads require a valid two-byte ending. Non-strict reads just skip any whitespace.
        if (strict)
        {
            CheckEntryEnd(false);
        }
        else
        {
            SkipWhitespace();
        }

        return new XrefEntry(state, objectOffset, generation);
    }

    private int ReadDigit()
    {
        while (true)
        {
            int c = Peek();
            // The same unsigned comparison as in ReadXrefTable accepts only '0' to '9'.
            if ((uint)(c - 48) <= 9)
            {
                return Read() - 48;
            }

            ReportUnexpected(StringTable.GetString(-1061121312), Peek(), StringTable.GetString(-1061121522), 49);
        }
    }

    private void ExpectEntrySeparator()
    {
        ExpectSeparator(StringTable.GetString(-1061121312), 49);
    }

    /// <summary>
    /// 'n' maps to Table and 'f' maps to Free. Any other character is reported, and the loop checks
    /// again.
    /// </summary>
    private EntryKind ReadEntryKind()
    {
        while (true)
        {
            int c = Peek();
            if (c != 'f')
            {
                if (c == 'n')
                {
                    Read();
                    return EntryKind.Table;
                }
            }
            else
            {
                Read();
                return EntryKind.Free;
            }

            ReportUnexpected(StringTable.GetString(-1061121312), Peek(), StringTable.GetString(-1061121505), 49);
        }
    }

    /// <summary>
    /// Verifies if the end-of-line marker in an xref entry is valid.
    /// </summary>
    private bool CheckEntryEnd(bool is_valid)
    {
        // state is 0 before any ending byte has been consumed, otherwise the first byte consumed
        // (CR 13 or space 0x20). CR LF, space CR and space LF are consumed and return false. With
        // is_valid set, any other sequence returns true without reporting.
        int state = 0;

        while (true)
        {
            switch (Peek())
            {
                // CR
                case 13:
                    if (state == 0)
                    {
                        state = Read();
                        break;
                    }

                    if (state == 0x20)
                    {
                        Read();
                        return false;
                    }

                    if (is_valid)
                        return true;

                    ReportUnexpected(StringTable.GetString(-1061121312), Peek(),
                        StringTable.GetString(-1060706939), 49);
                    break;

                // LF
                case 10:
                    if (state == 0)
                    {
                        if (is_valid)
                            return true;

                        ReportUnexpected(StringTable.GetString(-1061121312), Peek(),
                            StringTable.GetString(-1061121520), 49);
                        break;
                    }

                    Read();
                    return false;

                // SPACE
                case 0x20:
                    if (state == 0)
                    {
                        state = Read();
                        break;
                    }

                    if (is_valid)
                        return true;

                    ReportUnexpected(StringTable.GetString(-1061121312), Peek(), state == 0x20
                        ? StringTable.GetString(-1061121668)
                        : StringTable.GetString(-1060706939), 49);
                    break;

                default:
                    if (is_valid)
                        return true;

                    ReportUnexpected(StringTable.GetString(-1061121312), Peek(), state switch
                    {
                        0x20 => StringTable.GetString(-1061121668),
                        0 => StringTable.GetString(-1061121431),
                        _ => StringTable.GetString(-1060706939),
                    }, 49);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the keyword and then the two opening '&lt;' characters before parsing the dictionary
    /// body.
    /// </summary>
    internal PdfDictionary ReadDictionaryOpen()
    {
        if (GetOptions().IsLenient)
        {
            SkipWhitespace();
        }

        ExpectKeyword(StringTable.GetString(-1061121437), 50);
        SkipWhitespace();

        ExpectChar('<', StringTable.GetString(-1061121423), 50);
        ExpectChar('<', StringTable.GetString(-1061121423), 50);

        return ReadDictionary();
    }

    /// <summary>
    /// Searches with the header pattern (lenient or strict), asking for at least 24 characters
    /// within 1024 bytes. Only success is reported, and the match offset comes back through the out
    /// parameter.
    /// </summary>
    internal static bool TryFindStreamEnd(Stream stream, bool lenient, out long dictionaryOffset)
    {
        return StreamHelper.Search(stream, lenient ? lenientHeaderPattern : headerPattern, 24, 1024L, 1024, out dictionaryOffset).Success;
    }

    /// <summary>
    /// Fills ProtectionSettings from a header match near the start of the file. An optional
    /// following line is kept as the salt when it passes IsValidSalt.
    /// </summary>
    internal ProtectionSettings ReadStartXrefWith(Regex pattern)
    {
        Match m = FindPattern(pattern, 0L, SeekOrigin.Begin, 24, 1024L, 1024, out long headerOffset);

        if (!m.Success)
        {
            throw new LinkedHelpException(StringTable.GetString(-1061121047), 47);
        }

        ProtectionSettings file = new ProtectionSettings();
        // Drops the first character of the match. The two named groups give one digit each, turned
        // into a number by subtracting '0': a group value "7" gives 7.
        file.SetHashText(m.Value.Substring(1));
        file.SetAlgorithmType(m.Groups[StringTable.GetString(-1061121270)].Value[0] - 48);
        file.SetSubType(m.Groups[StringTable.GetString(-1061121250)].Value[0] - 48);

        SetPosition(headerOffset + m.Length);
        SkipLineBreak();

        string secondLine;
        long currentOffset = GetPosition();
        // The raw size covers the second line only when it is accepted. With the header at 0, the
        // second line starting at 10 and the line read ending at 20, the size is 20, otherwise 10.
        if (ProtectionSettings.IsValidSalt(secondLine = ReadLine()))
        {
            file.SetSalt(secondLine);
            file.SetRawSize(GetPosition() - headerOffset);
        }
        else
        {
            file.SetSalt(string.Empty);
            file.SetRawSize(currentOffset - headerOffset);
        }

        file.SetSealedValue(headerOffset);
        return file;
    }

    internal ProtectionSettings ReadStartXref()
    {
        return ReadStartXrefWith(GetOptions().IsLenient ? lenientHeaderPattern : headerPattern);
    }

    /// <summary>
    /// Returns null when the next character isn't 's'. Otherwise it reads the keyword, the line
    /// end, a 64-bit offset and the line after it.
    /// </summary>
    internal long? ReadOptionalOffset(bool tolerateErrors)
    {
        SkipWhitespace();

        if (Peek() == 's')
        {
            try
            {
                ExpectKeyword(StringTable.GetString(-1061121262), 50);
                if (GetOptions().IsLenient)
                {
                    // Lenient mode skips any mix of line ends and spaces. Strict mode allows
                    // exactly one line break.
                    bool skipped;
                    do
                    {
                        switch (Peek())
                        {
                            case '\x0A':
                            case '\x0D':
                                skipped = true;
                                SkipLineBreak();
                                break;
                            case ' ':
                                skipped = true;
                                SkipSpaces();
                                break;
                            default:
                                skipped = false;
                                break;
                        }
                    }
                    while (skipped);
                }
                else
                {
                    SkipLineBreak();
                }

                long offset = ReadInt64Until(
                    GetOptions().IsLenient ? StringTable.GetString(-1061121431) : StringTable.GetString(-1060882619),
                    StringTable.GetString(-1061111849),
                    50);

                if (GetOptions().IsLenient)
                {
                    SkipSpaces();
                }

                SkipLineBreak();
                // Extra blank lines are swallowed only in lenient mode before the next line is
                // consumed.
                if (GetOptions().IsLenient)
                {
                    while (Peek() == '\x0D' || Peek() == '\x0A')
                    {
                        SkipLineBreak();
                    }
                }

                ReadLine();

                return offset;
            }
            catch
            {
                // Errors are swallowed, giving null, only when both lenient mode and
                // tolerateErrors are on. Otherwise the original exception is rethrown.
                if (!GetOptions().IsLenient || !tolerateErrors)
                    throw;

                return default(long?);
            }
        }

        return default(long?);
    }

    /// <summary>
    /// Searches backwards from the end of the file. The window is limited to 1057 bytes in strict
    /// mode but is unlimited in lenient mode. The named group is parsed as plain digits; -1 means
    /// no match.
    /// </summary>
    internal long ReadStartXrefOffset()
    {
        Match m = FindPattern(GetOptions().IsLenient ? lenientTrailerPattern : trailerPattern, 0L, SeekOrigin.End, 40,
            GetOptions().IsLenient ? long.MaxValue : 1057L, 1057, out _);

        return m.Success
            ? long.Parse(m.Groups[StringTable.GetString(-1060747363)].Value, NumberStyles.None,
                NumberFormatInfo.InvariantInfo)
            : -1L;
    }

    /// <summary>
    /// Turns the -1 "not found" result into an exception, so callers always get a non-negative
    /// offset.
    /// </summary>
    internal long ReadStartXrefOffsetChecked()
    {
        long result = ReadStartXrefOffset();

        return result < 0L
            ? throw new LinkedHelpException(StringTable.GetString(-1061121182), 50)
            : result;
    }

    /// <summary>
    /// Runs a regex search on the underlying stream from an absolute position given by offset and
    /// origin. The search happens inside a region mapped at the current reader position.
    /// </summary>
    private Match FindPattern(Regex pattern, long offset, SeekOrigin origin, int minLength, long maxLength, int bufferSize,
        out long matchOffset)
    {
        using (RegionMapper.MappedRegion _ = MapAt(GetPosition()))
        {
            Stream stream = GetBaseStream();

            stream.Seek(-1L, SeekOrigin.Current);

            stream.Seek(offset, origin);

            return StreamHelper.Search(stream, pattern, minLength, maxLength, bufferSize, out matchOffset);
        }
    }

    /// <summary>
    /// Captures currentObjectId on creation and writes it back on Dispose. Pairing it with using
    /// restores the id even when the body throws.
    /// </summary>
    internal readonly struct ReadContextScope : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CrossReferenceParser parser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColumnIndex savedObjectId;

        public ReadContextScope(CrossReferenceParser parser)
        {
            this.parser = parser;
            savedObjectId = parser.currentObjectId;
        }

        public void Dispose()
        {
            parser.currentObjectId = savedObjectId;
        }
    }

    /// <summary>
    /// Works the same way for rawMode: the value seen at creation comes back on Dispose.
    /// </summary>
    internal readonly struct RawModeScope : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CrossReferenceParser parser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool savedRawMode;

        public RawModeScope(CrossReferenceParser parser)
        {
            this.parser = parser;
            savedRawMode = parser.rawMode;
        }

        public void Dispose()
        {
            parser.rawMode = savedRawMode;
        }
    }

    /// <summary>
    /// Collects dictionary entries read raw during a parse. On Dispose, any entry not marked done
    /// is re-read from its recorded position with filtering.
    /// </summary>
    internal sealed class DeferredWriteSet : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CrossReferenceParser parser;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly BinarySequence[] objects;

        public DeferredWriteSet(CrossReferenceParser parser, BinarySequence[] objects)
        {
            entries = new Dictionary<PdfDictionary, CrossReferenceParser.DeferredWriteSet.DeferredWrite>();
            this.parser = parser;
            this.objects = objects;
        }

        /// <summary>
        /// A linear scan comparing key with each listed object by Equals.
        /// </summary>
        internal bool ContainsObject(BinarySequence key)
        {
            for (int index = 0; index < objects.Length; index++)
            {
                if (key.Equals(objects[index]))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// There is one record per dictionary. A second matching key in the same dictionary
        /// replaces the earlier record.
        /// </summary>
        internal void Record(PdfDictionary dictionary, BinarySequence key, long offset)
        {
            entries[dictionary] = new DeferredWrite(key, offset);
        }

        /// <summary>
        /// Marks the entry done only when it belongs to this dictionary and has the same key.
        /// Because DeferredWrite is a class, setting the flag changes the stored record.
        /// </summary>
        public void MarkDone(PdfDictionary dictionary, BinarySequence key)
        {
            if (dictionary != null && entries.TryGetValue(dictionary, out DeferredWrite entry) && entry.handle.Equals(key))
            {
                entry.isDone = true;
            }
        }

        public void Dispose()
        {
            // The field is cleared first so that the ReadEntry calls below are not recorded and
            // made raw again.
            parser.deferredWrites = null;

            foreach (KeyValuePair<PdfDictionary, DeferredWrite> pair in entries)
            {
                DeferredWrite entry = pair.Value;

                if (!entry.isDone)
                {
                    PdfDictionary dictionary = pair.Key;
                    IndirectObject owner = dictionary.FindIndirectObject();

                    // Each re-read maps back to the recorded position. It runs in token mode with
                    // the owning object's flags as the object id, inside that object's read span,
                    // so filters see the right id.
                    using (DataNode2.DeferralScope _ = dictionary.BeginDeferral())
                    using (RegionMapper.MappedRegion _2 = parser.MapAt(entry.position))
                    using (CrossReferenceParser.ReadContextScope _3 = parser.EnterTokenMode(owner.GetFlags()))
                    using (RegionMapper.ReadSpan _4 = parser.BeginSpan(owner))
                    {
                        NamedValue value = parser.ReadEntry(dictionary, entry.handle);

                        // The value read again replaces the one stored during the raw first pass,
                        // under a deferral scope.
                        dictionary[value.GetName()] = value.GetValue();
                    }
                }
            }
        }

        /// <summary>
        /// Maps each dictionary to its latest recorded key and position.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<PdfDictionary, DeferredWrite> entries;

        internal sealed class DeferredWrite
        {
            public readonly BinarySequence handle;

            public readonly long position;

            public bool isDone;

            public DeferredWrite(BinarySequence handle, long position)
            {
                this.handle = handle;
                this.position = position;
            }
        }
    }
}

/// <summary>
/// A view over a text object's glyph linked list. It keeps the collection's version from
/// construction, and every public access fails with InvalidOperationException once the collection
/// has changed.
/// </summary>
[DebuggerTypeProxy(typeof(GemBox.Pdf.Content.PdfContentStringDebugView))]
internal struct ContentObjectList : IEnumerable<ContentObject>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GlyphCollection glyphs;

    /// <summary>
    /// The version stamp taken at construction. Any later change to the glyph collection makes
    /// EnsureUnchanged throw.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int version;

    internal ContentObjectList(TextObject textObject)
    {
        glyphs = textObject.GetSpans();
        version = glyphs.GetVersion();
    }

    public int GetCount()
    {
        EnsureUnchanged();
        return glyphs.Count;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public ContentObject this[int index]
    {
        // Walks the linked list from the first glyph on every call, so indexing costs O(index),
        // and a full indexed loop costs O(n²).
        get
        {
            EnsureUnchanged();
            if (index < 0 || index >= glyphs.Count)
            {
                throw new IndexOutOfRangeException(StringTable.GetString(-1061096570));
            }

            ObjectNode current = glyphs.firstGlyph;
            for (int i = 0; i < index; i++)
            {
                current = current.Next;
            }

            return new ContentObject(current);
        }
    }

    public ContentObjectList.ContentObjectEnumerator GetEnumerator()
    {
        EnsureUnchanged();
        return new ContentObjectList.ContentObjectEnumerator(this);
    }

    public override string ToString()
    {
        EnsureUnchanged();
        return glyphs.ToString();
    }

    private void EnsureUnchanged()
    {
        if (glyphs.GetVersion() != version)
        {
            throw new InvalidOperationException(StringTable.GetString(-1061096664));
        }
    }

    /// <summary>
    /// GetCount performs the version check. The nodes are then copied in list order into wrappers.
    /// </summary>
    internal ContentObject[] ToArray()
    {
        ContentObject[] array = new ContentObject[GetCount()];
        ObjectNode node = glyphs.firstGlyph;
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = new ContentObject(node);
            node = node.Next;
        }

        return array;
    }

    IEnumerator<ContentObject> IEnumerable<ContentObject>.GetEnumerator()
    {
        return GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Wraps the glyph collection's own enumerator and turns each node into a ContentObject. Any
    /// change detection during iteration is left to that inner enumerator.
    /// </summary>
    public struct ContentObjectEnumerator : IEnumerator<ContentObject>, IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GlyphCollection.Enumerator2 enumerator;

        internal ContentObjectEnumerator(ContentObjectList list)
        {
            enumerator = list.glyphs.GetEnumerator2();
        }

        public ContentObject Current
        {
            get { return new ContentObject(enumerator.Current); }
        }

        public bool MoveNext()
        {
            return enumerator.MoveNext();
        }

        public void Dispose()
        {
            enumerator.Dispose();
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current
        {
            // The non-generic Current casts the inner enumerator's object to ObjectNode before
            // wrapping it.
            get { return new ContentObject((ObjectNode)((IEnumerator)enumerator).Current); }
        }

        void IEnumerator.Reset()
        {
            ((IEnumerator)enumerator).Reset();
        }
    }
}
