/*
 * Reads, rewrites and appends PDF page content, and holds a few small helpers around it. The
 * content extension methods all inspect the source's contents object and branch three ways: a
 * single stream, an array of streams, or anything else (including null), which counts as empty.
 * Rendering pulls the streams in order through an InlineImageReader into a writer, optionally
 * wrapped in validating writers. Writing goes the other way: OpenWriter and CreateWriter clear the
 * existing contents before handing out a writer. The other types cover a soft-mask entry handler,
 * lazily computed paint bounds, a four-byte float cursor and a dictionary writer that emits ranges
 * in chunks of at most 100.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using Drawing = System.Windows.Media.Drawing;
using DrawingContext = System.Windows.Media.DrawingContext;
using DrawingGroup = System.Windows.Media.DrawingGroup;

/// <summary>
/// Ties the soft-mask key to the DeviceIndependent part of a PdfContentFormat through blxh/blxi,
/// and compares values with plain object equality and hash codes.
/// </summary>
internal sealed class ContentObjectComparer : ContentFormatHandler
{
    public PdfEntryDescriptor Key => GraphicsStateResource.SoftMaskKey;

    public void WriteObject(ContentStream stream, GraphicsStateResource resource)
    {
        // Passes the resource's SoftMask() value to SetBlendMode on the stream, with the flag set
        // to true.
        GraphicsStateExtensions.SetBlendMode(stream, resource.SoftMask(), true);
    }

    public PdfBasicObject GetObject(PdfContentFormat format) => format.DeviceIndependent.blxh();

    public void SetObject(PdfContentFormat format, PdfBasicObject value) => format.DeviceIndependent.blxi(value);

    public bool Equals(PdfBasicObject x, PdfBasicObject y) => x.Equals((object)y);

    public int GetHashCode(PdfBasicObject value) => value.GetHashCode();
}

/// <summary>
/// Bounds for either a glyph run under a transform or an explicit path geometry, computed on first
/// read of Result and then cached in the bounds field.
/// </summary>
internal struct ResolvedPaint : BoundsProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly GlyphRun4 glyphRun;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Matrix3x2 transform;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Stroke stroke;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PathGeometry4 geometry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PreciseRect bounds;

    public ResolvedPaint(in GlyphRun4 glyphRun, in Matrix3x2 transform, in Stroke stroke, PathGeometry4 geometry = null)
    {
        this.glyphRun = glyphRun;
        this.transform = transform;
        this.stroke = stroke;
        this.geometry = geometry;
        // Result recomputes whenever the stored rectangle reports IsNegative, so this initial
        // value decides whether the first read computes.
        bounds = PreciseRect.bgot;
    }

    /// <summary>
    /// Intentionally empty; neither the stroke flag nor any state is used here.
    /// </summary>
    public void Prepare(bool forStroke) { }

    public PreciseRect Result
    {
        get
        {
            // Because this is a struct, the cached rectangle persists only in the instance the
            // getter runs on; copies taken before the first read still recompute.
            if (bounds.IsNegative())
            {
                // An explicit geometry wins; only without one is the glyph run turned into a path
                // under the stored transform.
                var path = geometry ?? glyphRun.ToGeometry(transform);

                var paintedStroke = stroke.WithPaint(PresetColors.ahys);

                // The stroke keeps its settings but is given a preset paint before the bounds are
                // measured with afsp.
                bounds = path.afsp(in paintedStroke, true, 0.25);
            }

            return bounds;
        }
    }

    public Matrix3x2 Transform => Matrix3x2.Identity;
}

internal static class PdfStreamExtensions
{
    /// <summary>
    /// Element description used when wrapping a contents array as a typed stream collection in
    /// GetStreams.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo StreamElementInfo = new ArrayElementInfo(PdfObjectType2.Stream, 86, PdfRequirement.Required, default(PdfRequirement?));

    /// <summary>
    /// Returns true for absent or non-stream contents; for an array it stops at the first stream
    /// whose bovc() is false, so [ok, not, ok] returns false after two checks.
    /// </summary>
    public static bool AreAllStreamsCompressed(this ContentSource source)
    {
        var contents = source.__n2b316e5e129272151367af24();
        var objectType = contents?.ObjectType;

        if (objectType == PdfBasicObjectType.Stream)
            return ((PdfStream)contents).bovc();

        if (objectType == PdfBasicObjectType.Array)
        {
            foreach (var stream in GetStreams((PdfArray)contents))
            {
                if (!stream.bovc())
                    return false;
            }

            return true;
        }

        return true;
    }

    /// <summary>
    /// When __n4fa73ddea63765d64a1f5baa() is true the single stream is kept and only its data
    /// emptied; otherwise the contents entry is dropped. Either way the catalog entry is then set
    /// to null.
    /// </summary>
    public static void ResetContent(this ContentSource source)
    {
        if (source.__n4fa73ddea63765d64a1f5baa())
            ResetStreamData(source);
        else
            ClearContents(source);

        source.__n5715c1fd1cfa250fb72a13a1(null);
    }

    /// <summary>
    /// Builds the buffer the writer starts from. Under __n082f3f72c76561cf24ab6007(), fewer than
    /// five streams give an empty buffer and leave the contents untouched, e.g. 3 streams; five or
    /// more are merged into the buffer and the contents cleared. Otherwise the merged decoded data
    /// is always copied in.
    /// </summary>
    private static InlineImageWriter CreateInlineImageWriter(this ContentSource source)
    {
        MemoryStream data;

        if (source.__n082f3f72c76561cf24ab6007())
        {
            if (GetStreamCount(source) < 5)
                data = new MemoryStream();
            else
            {
                data = GetDecodedData(source);
                ClearContents(source);
            }
        }
        else
            data = GetDecodedData(source);

        return new InlineImageWriter(source, data, new TextSettings());
    }

    public static ContentWriter GetContentStream(this ContentSource source)
    {
        // The inner source.GetContentStream() is the source's own member, which returns the
        // catalog object; this extension only wraps it with the writer.
        return new ContentStreamWriter(CreateInlineImageWriter(source), source.GetContentStream());
    }

    internal static void Render(this ContentSource source, IPdfContentWriter writer)
    {
        Render(source, writer, new WriteSettings(null, null, false));
    }

    private static void Render(this ContentSource source, IPdfContentWriter writer, WriteSettings settings)
    {
        // The reader walks every content stream in order and is disposed after ReadAll, even when
        // reading throws.
        using (var reader = new InlineImageReader(GetStreamEnumerator(source), writer, settings))
            reader.ReadAll();
    }

    internal static void Render(this ContentSource source, IPdfContentWriter writer, ContentFixMode fixMode)
    {
        Render(source, writer, new WriteSettings(null, null, false), fixMode, null);
    }

    private static void Render(this ContentSource source, IPdfContentWriter writer, WriteSettings settings, ContentFixMode fixMode, IPdfGraphicsObject graphics)
    {
        // The content kind is Glyph only when __n079ed2e60ed1c97c347a8ba0() is non-null, matching
        // the test PrepareCatalog uses.
        using (var validatingWriter = new ValidatingContentWriter2(writer, source.GetContentStream(), fixMode, graphics, source.__n1bc2b3333c396526cd1a74c0(), source.__n079ed2e60ed1c97c347a8ba0() == null ? Type3ContentKind.None : Type3ContentKind.Glyph))
            Render(source, validatingWriter, settings);
    }

    internal static void WriteContentTo(this ContentSource source, ContentWriter writer, ContentFixMode? fixMode)
    {
        WriteContentTo(source, writer, new WriteSettings(null, null, false), fixMode, default(ContentFixMode?));
    }

    public static void WriteContentTo(this ContentSource source, ContentWriter writer, WriteSettings settings, ContentFixMode? fixMode, ContentFixMode? validationMode)
    {
        // Without an explicit validationMode, the outer validator uses None when settings.awhe is
        // set and Throw otherwise.
        using (var validatingWriter = new ValidatingContentWriter(writer, source.GetContentStream(), validationMode.GetValueOrDefault(settings.awhe ? ContentFixMode.None : ContentFixMode.Throw)))
        {
            // With no fixMode, content goes through the single validator; with one, a second
            // validating layer is added inside, and the target is passed as graphics only if it
            // implements IPdfGraphicsObject (otherwise null).
            if (!fixMode.HasValue)
            {
                Render(source, validatingWriter, settings);
                return;
            }

            Render(source, validatingWriter, settings, fixMode.Value, writer as IPdfGraphicsObject);
        }
    }

    internal static IPdfContentWriter OpenWriter(this ContentSource source)
    {
        // Existing contents are cleared before the catalog is prepared, so the returned writer
        // always starts from an empty MemoryStream.
        ClearContents(source);
        PrepareCatalog(source);
        return new InlineImageWriter(source, new MemoryStream(), new TextSettings());
    }

    internal static IPdfContentWriter OpenWriter(this ContentSource source, ContentFixMode fixMode)
    {
        return new ValidatingContentWriter2(OpenWriter(source), source.GetContentStream(), fixMode, null, source.__n1bc2b3333c396526cd1a74c0(), source.__n079ed2e60ed1c97c347a8ba0() == null ? Type3ContentKind.None : Type3ContentKind.Glyph);
    }

    public static ContentWriter CreateWriter(this ContentSource source, ContentFixMode? fixMode)
    {
        return new ContentStreamWriter(!fixMode.HasValue ? OpenWriter(source) : OpenWriter(source, fixMode.Value), source.GetContentStream());
    }

    /// <summary>
    /// Does nothing when there are no contents. The first pass runs without fix modes; on any
    /// exception the partial output is discarded (elements cleared, buffer segment taken and
    /// compacted) and a second pass runs with Fix for both modes.
    /// </summary>
    public static void ReplaceElements(this ContentSource source, PdfContentElementCollection elements, BufferWriter buffer, TextAppearance appearance, bool compact)
    {
        if (source.__n2b316e5e129272151367af24() != null)
        {
            var document = source.__ne2956424da387b4027480213();

            try
            {
                using (var builder = new PageContentBuilder(document, appearance, elements))
                    WriteContentTo(source, builder, new WriteSettings(buffer, null, compact), default(ContentFixMode?), default(ContentFixMode?));
            }
            catch
            {
                elements.Clear();
                buffer.TakeSegment();
                buffer.Compact();

                using (var builder = new PageContentBuilder(document, appearance, elements))
                    WriteContentTo(source, builder, new WriteSettings(buffer, (sender, args) => args.jyd(args.jyb()[0]), compact), ContentFixMode.Fix, ContentFixMode.Fix);
            }

            // Runs after either pass succeeds.
            document.boze.ppd();
        }
    }

    public static void FlattenElements(this ContentSource source, PdfContentElementCollection elements, TextAppearance appearance)
    {
        var document = source.__ne2956424da387b4027480213();

        // CreateWriter clears the existing contents first, so the elements fully replace them; the
        // writer is disposed before ppd runs.
        using (var writer = CreateWriter(source, default(ContentFixMode?)))
            new ContentElementWriter(document, elements, writer, true, appearance).RewriteElements(elements);

        document.boze.ppd();
    }

    /// <summary>
    /// A single stream becomes an array holding the old stream then the new one (A then B gives [A,
    /// B]). An absent entry takes the stream directly.
    /// </summary>
    internal static void AppendStream(this ContentSource source, PdfStream stream)
    {
        var contents = source.__n2b316e5e129272151367af24();
        var objectType = contents?.ObjectType;

        if (objectType == PdfBasicObjectType.Stream)
        {
            var array = PdfArray.Create();
            source.__n77a54e0ae62393edacf53bee(array);
            var streams = GetStreams(array);
            streams.Add((PdfStream)contents);
            streams.Add(stream);
            return;
        }

        if (objectType == PdfBasicObjectType.Array)
        {
            var array = (PdfArray)contents;
            // An array with indirect entries is cloned and the clone installed before adding, so
            // the original array object is left unchanged.
            if (array.HasIndirect())
            {
                array = array.Clone(true);
                source.__n77a54e0ae62393edacf53bee(array);
            }

            GetStreams(array).Add(stream);
            return;
        }

        source.__n77a54e0ae62393edacf53bee(stream);
    }

    /// <summary>
    /// Reuses a typed collection already attached to the array's State; otherwise wraps the array
    /// with casts in both directions.
    /// </summary>
    private static PdfCollection<PdfStream> GetStreams(this PdfArray array)
    {
        var streams = array.State as PdfCollection<PdfStream>;

        if (streams == null)
            streams = new PdfArrayCollection<PdfStream>(array, item => (PdfStream)item, stream => stream, StreamElementInfo);

        return streams;
    }

    /// <summary>
    /// Precondition: contents is a PdfStream. Opening for write and disposing without writing
    /// leaves its decoded data empty; bovb(null) follows as after any write.
    /// </summary>
    internal static void ResetStreamData(this ContentSource source)
    {
        var stream = (PdfStream)source.__n2b316e5e129272151367af24();

        using (stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
        {
        }

        stream.bovb(default(int?));
    }

    private static void ClearContents(this ContentSource source)
    {
        // Only drops contents when __n4fa73ddea63765d64a1f5baa() is false, since in that case
        // ResetStreamData empties the stream instead.
        if (!source.__n4fa73ddea63765d64a1f5baa() && source.__n2b316e5e129272151367af24() != null)
            source.__n77a54e0ae62393edacf53bee(null);
    }

    private static void PrepareCatalog(this ContentSource source)
    {
        var catalog = source.GetContentStream();

        // Only when __n079ed2e60ed1c97c347a8ba0() is null. A fresh catalog replaces a missing one,
        // one with indirect entries, or any catalog when __ncf4e046882e4bd2effcf7e5e() holds;
        // otherwise the existing one is emptied in place.
        if (source.__n079ed2e60ed1c97c347a8ba0() == null)
        {
            if (catalog == null || catalog.Source.HasIndirect() || source.__ncf4e046882e4bd2effcf7e5e())
            {
                source.__n5715c1fd1cfa250fb72a13a1(PdfCatalog.CreateNew(false));
                return;
            }

            catalog.ClearEntries();
        }
    }

    /// <summary>
    /// Absent or other contents yield an empty enumerator, so rendering reads nothing rather than
    /// failing.
    /// </summary>
    private static IEnumerator<PdfStream> GetStreamEnumerator(this ContentSource source)
    {
        var contents = source.__n2b316e5e129272151367af24();
        var objectType = contents?.ObjectType;

        if (objectType == PdfBasicObjectType.Stream)
            return ((IEnumerable<PdfStream>)new PdfStream[] { (PdfStream)contents }).GetEnumerator();

        if (objectType == PdfBasicObjectType.Array)
            return ((IEnumerable<PdfStream>)GetStreams((PdfArray)contents)).GetEnumerator();

        return ((IEnumerable<PdfStream>)Array.Empty<PdfStream>()).GetEnumerator();
    }

    private static int GetStreamCount(this ContentSource source)
    {
        var contents = source.__n2b316e5e129272151367af24();
        var objectType = contents?.ObjectType;

        if (objectType == PdfBasicObjectType.Stream)
            return 1;

        if (objectType == PdfBasicObjectType.Array)
            return ((PdfArray)contents).Count;

        return 0;
    }

    /// <summary>
    /// Joins decoded streams with one space, written only once some data exists. Streams "q", "",
    /// "Q" give "q  Q"; leading empty streams add no separator. The position is left at the end of
    /// the data.
    /// </summary>
    private static MemoryStream GetDecodedData(this ContentSource source)
    {
        var data = new MemoryStream();
        var contents = source.__n2b316e5e129272151367af24();
        var objectType = contents?.ObjectType;

        if (objectType == PdfBasicObjectType.Stream)
        {
            using (var input = ((PdfStream)contents).Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                input.CopyTo(data);
        }
        else if (objectType == PdfBasicObjectType.Array)
        {
            foreach (var stream in GetStreams((PdfArray)contents))
            {
                if (data.Length > 0)
                    data.WriteByte((byte)' ');

                using (var input = stream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                    input.CopyTo(data);
            }
        }

        return data;
    }

    internal static string GetDecodedText(this ContentSource source)
    {
        var data = new MemoryStream();
        var enumerator = GetStreamEnumerator(source);

        while (enumerator.MoveNext())
        {
            if (data.Length > 0)
                data.WriteByte((byte)' ');

            using (var input = enumerator.Current.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                input.CopyTo(data);
        }

        // Zero bytes, whether from no streams or only empty ones, return null rather than an empty
        // string.
        if (data.Length <= 0)
            return null;

        return PdfEncodingExtensions.GetString(PdfEncoding.Byte, data.ToArray());
    }

    internal static void SetContentText(this ContentSource source, string text, int compressionThreshold)
    {
        // Null or empty text resets the content instead of writing an empty stream.
        if (string.IsNullOrEmpty(text))
        {
            ResetContent(source);
            return;
        }

        ClearContents(source);

        // Text is turned into bytes with PdfEncoding.Byte, the same encoding GetDecodedText reads
        // with. Under __n4fa73ddea63765d64a1f5baa() the existing stream is rewritten; otherwise a
        // new stream is created and later appended.
        using (var data = new MemoryStream(PdfEncodingExtensions.GetBytes(PdfEncoding.Byte, text.AsSpan())))
            WriteStreamData(source, data, source.__n4fa73ddea63765d64a1f5baa() ? (PdfStream)source.__n2b316e5e129272151367af24() : PdfStream.Create(), compressionThreshold);
    }

    internal static void WriteStreamData(this ContentSource source, Stream data, PdfStream stream, int compressionThreshold)
    {
        long length = data.Length;

        // Empty data is skipped unless the existing stream is rewritten, since that stream must
        // still be emptied.
        if (length > 0 || source.__n4fa73ddea63765d64a1f5baa())
        {
            // The threshold is exclusive: with 100, a length of 101 adds FlateDecode and 100 does
            // not. A rewritten stream that already has filters keeps them unchanged.
            if (length > compressionThreshold)
            {
                if (!source.__n4fa73ddea63765d64a1f5baa() || stream.Filters.Count == 0)
                    stream.Filters.AddFilter(PdfFilterType.FlateDecode);
            }

            // Rewinds, since callers may hand over a stream whose position sits at the end of what
            // they wrote.
            data.Position = 0;

            using (var output = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                data.CopyTo(output);

            stream.bovb(default(int?));

            if (!source.__n4fa73ddea63765d64a1f5baa())
                AppendStream(source, stream);
        }
    }
}

/// <summary>
/// Reads and writes a four-byte float at the current offset in machine byte order; Advance steps
/// exactly one float.
/// </summary>
internal struct FloatCursor
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int offset;

    internal FloatCursor(byte[] buffer, int offset)
    {
        this.buffer = buffer;
        this.offset = offset;
    }

    public float ReadSingle()
    {
        return BitConverter.ToSingle(buffer, offset);
    }

    public void WriteSingle(float value)
    {
        // The span constructor throws if fewer than four bytes remain past the offset; the
        // TryWriteBytes result is discarded.
        _ = BitConverter.TryWriteBytes(new Span<byte>(buffer, offset, 4), value);
    }

    public void Advance()
    {
        offset += 4;
    }

    public override string ToString()
    {
        // Shows the value, then its four bytes from highest offset to lowest, each as 8 binary
        // digits separated by spaces.
        return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898293742), ReadSingle(), BinaryFormat.ToBinaryString(buffer[offset + 3], 8) + " " + BinaryFormat.ToBinaryString(buffer[offset + 2], 8) + " " + BinaryFormat.ToBinaryString(buffer[offset + 1], 8) + " " + BinaryFormat.ToBinaryString(buffer[offset], 8));
    }

    private static int ToInt32Bits(float value)
    {
        // Reinterprets the float's bits as an int through the overlapping fields below, without
        // numeric conversion.
        var bits = default(FloatBits);
        bits.singleValue = value;
        return bits.intValue;
    }

    [StructLayout(LayoutKind.Explicit)]
    private struct FloatBits
    {
        [FieldOffset(0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public float singleValue;
        [FieldOffset(0)]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int intValue;
    }
}

internal sealed class FloatValueNode : BaseCodec
{
    private readonly float value;

    /// <summary>
    /// The base receives ColorMatrices.Sepia of the value; the raw value is kept separately for
    /// GetValue.
    /// </summary>
    public FloatValueNode(float value) : base(ColorMatrices.Sepia(value))
    {
        this.value = value;
    }

    public float GetValue() => value;
}

internal sealed class ExtendedGraphicsState : EdgeValueMap
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool? overrideFlag;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool flag1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool flag2;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool flag3;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool flag4;

    public bool? GetOverrideFlag() => overrideFlag;
    public void SetOverrideFlag(bool? value) => overrideFlag = value;
    public bool GetFlag1() => flag1;
    public void SetFlag1(bool value) => flag1 = value;
    public bool GetFlag2() => flag2;
    public void SetFlag2(bool value) => flag2 = value;
    public bool GetFlag3() => flag3;
    public void SetFlag3(bool value) => flag3 = value;
    public bool GetFlag4() => flag4;
    public void SetFlag4(bool value) => flag4 = value;
}

internal sealed class PdfDictionaryWriter : PdfWriterBase3
{
    internal PdfDictionaryWriter(Stream stream) : base(stream) { }

    /// <summary>
    /// Writes the /ID array of two fixed hex strings, then a resource string, the iyr/iys pair, an
    /// /L entry of 2, the apus bytes when non-empty, and the akty ranges between /V and /Length
    /// tokens.
    /// </summary>
    public void WritePage(CharacterMap map)
    {
        WriteComment2("/ID[");
        WriteComment2("<454D42523430303042344430423741313032414637314236423339363734344644>");
        WriteComment2("<454D42523430303042344330332D3234366636623536363564366363613435643935633436393630653038>");
        WriteComment2("]");
        WriteComment2(ResourceStrings.ResolveString(1898150645));

        WriteNewlineBytes();
        iyr();

        iyu(PdfName.Create("L"), PdfInteger.Create(2));

        WriteNewlineBytes();

        // Both optional parts are skipped when null or empty; an empty range map would otherwise
        // still write a zero count.
        if (map.apus != null && map.apus.Length != 0)
            iyv(map.apus);

        if (map.akty != null && map.akty.Count > 0)
        {
            WriteRanges(map.akty, "/V", "/Length");
        }

        iys();
    }

    /// <summary>
    /// Emits ranges in chunks of at most 100, each opened by its count and beginToken and closed by
    /// endToken and two newlines. 250 entries give chunks of 100, 100 and 50; exactly 100 gives one
    /// chunk.
    /// </summary>
    private void WriteRanges(IDictionary<ByteSegment, ByteSegment> ranges, string beginToken, string endToken)
    {
        int remaining = ranges.Count;
        int chunk = Math.Min(remaining, 100);

        remaining -= chunk;

        WriteInt32(chunk);
        WriteToken(beginToken);
        WriteNewlineBytes();

        foreach (KeyValuePair<ByteSegment, ByteSegment> range in ranges)
        {
            WriteHexString(range.Key, false, false);
            WriteHexString(range.Value, false, false);
            WriteNewlineBytes();

            chunk--;

            // A new header is written only when entries remain, so the last chunk is closed only
            // once, after the loop.
            if (chunk == 0 && remaining > 0)
            {
                chunk = Math.Min(remaining, 100);
                remaining -= chunk;

                WriteToken(endToken);
                WriteNewlineBytes();
                WriteNewlineBytes();

                WriteInt32(chunk);
                WriteToken(beginToken);
                WriteNewlineBytes();
            }
        }

        WriteToken(endToken);
        WriteNewlineBytes();
        WriteNewlineBytes();
    }
}
