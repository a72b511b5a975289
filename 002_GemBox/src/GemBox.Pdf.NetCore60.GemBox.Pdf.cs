/*
 * Gathers several independent internal helpers: a start-to-end range over linked content elements,
 * a reader that pulls four integers and a flag word from a segment stream, graphics-builder
 * extensions for line width and text, an image encoder factory, a byte-string element with value
 * equality, a small tagged value struct, and a glyph layout engine. The glyph engine does the most
 * work. It loads script, feature and lookup lists from a font table, splits the glyph buffer into
 * runs that share one script, applies matching lookups through a script shaper's stages, and then
 * folds cursive and mark attachments into glyph positions.
 */
using GemBox.Pdf.Content;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Text;

#nullable disable
/// <summary>
/// Inclusive range over the content-element chain linked by Next, from start to end; enumeration
/// follows Next links, so end is expected to be reachable from start.
/// </summary>
internal struct ContentElement : IEnumerable<PdfContentElement>, IEnumerable
{
  /// <summary>
  /// First element of the range; Enumerator begins its walk here.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly PdfContentElement start;
  /// <summary>
  /// Last element of the range, yielded before enumeration stops; when it equals start the range
  /// holds a single element.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly PdfContentElement end;

  public ContentElement(PdfContentElement start, PdfContentElement end)
  {
    this.start = start;
    this.end = end;
  }

  public readonly PdfContentElement GetStart() => this.start;

  public readonly PdfContentElement GetEnd() => this.end;

  /// <summary>
  /// A Mark start that spans further elements (end differs from start) is reported as Text; any
  /// other start reports its own type.
  /// </summary>
  public PdfContentElementType GetElementType()
  {
    PdfContentElementType elementType = this.GetStart().ElementType;
    if (elementType == PdfContentElementType.Mark && this.GetEnd() != this.GetStart())
      return PdfContentElementType.Text;
    return elementType;
  }

  public PdfContentElement GetFirstElement() => this.GetStart();

  /// <summary>
  /// Linear scan from start to end inclusive; returns the first element typed Text, or null when
  /// the range has none.
  /// </summary>
  public PdfTextContent FindTextContent()
  {
    Enumerator enumerator = this.GetEnumerator2();
    try
    {
      while (enumerator.MoveNext())
      {
        PdfContentElement element = enumerator.Current;
        if (element.ElementType == PdfContentElementType.Text)
          return (PdfTextContent) element;
      }
    }
    finally
    {
      enumerator.Dispose();
    }
    return null;
  }

  /// <summary>
  /// A visual start element decides the result: Form counts only when its form exists and has
  /// content, Group never counts, and other visual types return the start itself. A non-visual
  /// start that spans several elements returns true with the first Text element found in the range.
  /// </summary>
  public bool TryGetVisualElement([NotNullWhen(true)] out PdfVisualContentElement element)
  {
    if (this.GetStart().IsVisualContent())
    {
      PdfContentElementType elementType = this.GetStart().ElementType;
      if (elementType == PdfContentElementType.Form)
      {
        PdfFormContent formContent = (PdfFormContent) this.GetStart();
        if (formContent.Form?.HasContent() ?? false)
        {
          element = formContent;
          return true;
        }
        element = null;
        return false;
      }
      if (elementType == PdfContentElementType.Group)
      {
        element = null;
        return false;
      }
      element = (PdfVisualContentElement) this.GetStart();
      return true;
    }
    if (this.GetEnd() != this.GetStart())
    {
      element = this.FindTextContent();
      return true;
    }
    element = null;
    return false;
  }

  public override string ToString() => this.GetElementType().ToString();

  /// <summary>
  /// Every element in the range is cast to PdfPathContent, so this is only meant for path ranges.
  /// The clip flag is taken from the start element's paint operation; when it is set, empty
  /// subpaths are yielded too, since a clip path still matters without drawable content.
  /// </summary>
  public IEnumerable<PdfSubpath> EnumerateSubpaths()
  {
    bool clip = PaintOperatorExtensions.HasPaint(((PdfPathContent) this.GetStart()).PaintOperation, PathPaintMode.Clip);
    Enumerator enumerator = this.GetEnumerator2();
    try
    {
      while (enumerator.MoveNext())
      {
        PdfPathContent path = (PdfPathContent) enumerator.Current;
        foreach (PdfSubpath subpath in path.Subpaths)
        {
          // The non-short-circuit | evaluates HasContent even when clip is already true.
          if (subpath.HasContent() | clip)
            yield return subpath;
        }
      }
    }
    finally
    {
      enumerator.Dispose();
    }
  }

  /// <summary>
  /// Returns the struct enumerator directly; the two interface implementations below box this same
  /// enumerator.
  /// </summary>
  public Enumerator GetEnumerator2() => new Enumerator(this);

  IEnumerator<PdfContentElement> IEnumerable<PdfContentElement>.GetEnumerator() => this.GetEnumerator2();

  IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator2();

  /// <summary>
  /// Walks the chain by storing the next element ahead of time, so Current stays null until the
  /// first MoveNext.
  /// </summary>
  public struct Enumerator : IEnumerator<PdfContentElement>, IEnumerator, IDisposable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ContentElement owner;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfContentElement next;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfContentElement current;

    internal Enumerator(ContentElement baseEnumerable)
    {
      this.owner = baseEnumerable;
      this.next = baseEnumerable.GetStart();
      this.current = (PdfContentElement) null;
    }

    public readonly PdfContentElement Current => this.current;

    public bool MoveNext()
    {
      // Stops once the end element has been returned, which makes end inclusive. If end is null,
      // the check passes at once on the first call because current is still null, so nothing is
      // yielded.
      if (this.current == this.owner.GetEnd())
        return false;
      this.current = this.next;
      this.next = this.current.Next;
      return true;
    }

    /// <summary>
    /// Restores the state the constructor sets up, so the range can be walked again from start.
    /// </summary>
    public void Reset()
    {
      this.next = this.owner.GetStart();
      this.current = (PdfContentElement) null;
    }

    public void Dispose()
    {
    }

    object IEnumerator.Current => (object) this.Current;
  }
}

/// <summary>
/// Reads a fixed header from the segment stream: four 32-bit values, each built from four shorts,
/// followed by one flag word.
/// </summary>
internal abstract class DecoderBase : GeneratorBase
{
  /// <summary>
  /// The four values below are filled in stream order by ProcessSamples; they keep their defaults
  /// until it runs.
  /// </summary>
  protected int firstSample;
  protected int secondSample;
  protected int thirdSample;
  protected int fourthSample;
  /// <summary>
  /// Receives the flag word read last in ProcessSamples.
  /// </summary>
  protected ImageTags sampler = new ImageTags();

  public DecoderBase(Jbig2SegmentReader reader)
    : base(reader)
  {
  }

  /// <summary>
  /// Reads happen strictly in stream order, so the four values and the flags must be consumed in
  /// this sequence. A fresh four-element buffer is allocated for each value before ReadShorts fills
  /// it.
  /// </summary>
  public override void ProcessSamples()
  {
    short[] buffer = new short[4];
    this.source.ReadShorts(buffer);
    this.firstSample = IndexMath.ReadInt32(buffer);
    buffer = new short[4];
    this.source.ReadShorts(buffer);
    this.secondSample = IndexMath.ReadInt32(buffer);
    if (Jbig2SegmentReader.DebugEnabled)
      Console.WriteLine(ResourceStrings.ResolveString(1898386344) + this.firstSample.ToString() + ResourceStrings.ResolveString(1898420862) + this.secondSample.ToString());
    buffer = new short[4];
    this.source.ReadShorts(buffer);
    this.thirdSample = IndexMath.ReadInt32(buffer);
    buffer = new short[4];
    this.source.ReadShorts(buffer);
    this.fourthSample = IndexMath.ReadInt32(buffer);
    if (Jbig2SegmentReader.DebugEnabled)
      Console.WriteLine(ResourceStrings.ResolveString(1898385709) + this.thirdSample.ToString() + ResourceStrings.ResolveString(1898437281) + this.fourthSample.ToString());
    // The flag word follows the four values directly and is handed unchanged to the sampler.
    short flags = this.source.ReadShort();
    this.sampler.SetFlags(flags);
    if (Jbig2SegmentReader.DebugEnabled)
      Console.WriteLine(ResourceStrings.ResolveString(1898385750) + flags.ToString());
  }
}

internal static class ImageStateExtensions
{
  /// <summary>
  /// Wraps the width in a FloatWrapper operator and returns the builder that CloneWith yields.
  /// </summary>
  public static IGraphicsBuilder SetLineWidth(this IGraphicsBuilder builder, float width)
  {
    return builder.CloneWith((ContentOperator) new FloatWrapper(width));
  }

  /// <summary>
  /// Same as the overload above, but passes the processing options through CloneWithOptions.
  /// </summary>
  public static IGraphicsBuilder SetLineWidth(this IGraphicsBuilder builder, float width, ProcessingOptions options)
  {
    return builder.CloneWithOptions((ContentOperator) new FloatWrapper(width), options);
  }
}

/// <summary>
/// Every overload ends in one of the two FrameRendererBase calls at the bottom. Overloads without a
/// clip region get one from TransformExtensions.CreateDrawContext. Brush overloads turn the brush
/// into a fill with MaskFactory.CreateBase, and font-plus-position overloads build a TextFormat
/// with its origin set to the position. Fill-only variants pass a null decoration and
/// decoration-only variants pass a null fill.
/// </summary>
internal static class ShowTextExtensions
{
    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, string text, FontVariant font, Brush2 brush, FloatPoint2 position) => ShowText(builder, TransformExtensions.CreateDrawContext(builder), text, font, brush, position);

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, ClipRegion clip, string text, FontVariant font, Brush2 brush, FloatPoint2 position) => ShowText(builder, clip, text, font, (Equatable) MaskFactory.CreateBase(brush), (DecorationEffect) null, position);

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, TextFormat format, string text, Brush2 brush) => ShowText(builder, format, text, (Equatable) MaskFactory.CreateBase(brush), (DecorationEffect) null);

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, string text, FontVariant font, Equatable fill, FloatPoint2 position) => ShowText(builder, TransformExtensions.CreateDrawContext(builder), text, font, fill, position);

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, string text, FontVariant font, DecorationEffect decoration, FloatPoint2 position) => ShowText(builder, TransformExtensions.CreateDrawContext(builder), text, font, decoration, position);

    /// <summary>
    /// Builds the format here and then goes through the format overload, which adds the
    /// draw-context clip.
    /// </summary>
    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, string text, FontVariant font, Equatable fill, DecorationEffect decoration, FloatPoint2 position)
    {
        TextFormat format = new TextFormat(font);
        format.SetOrigin((Vector2) position);
        return ShowText(builder, format, text, fill, decoration);
    }

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, TextFormat format, string text, Equatable fill) => ShowText(builder, TransformExtensions.CreateDrawContext(builder), format, text, fill, (DecorationEffect) null);

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, TextFormat format, string text, DecorationEffect decoration) => ShowText(builder, TransformExtensions.CreateDrawContext(builder), format, text, (Equatable) null, decoration);

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, TextFormat format, string text, Equatable fill, DecorationEffect decoration) => ShowText(builder, TransformExtensions.CreateDrawContext(builder), format, text, fill, decoration);

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, ClipRegion clip, string text, FontVariant font, DecorationEffect decoration, FloatPoint2 position) => ShowText(builder, clip, text, font, (Equatable) null, decoration, position);

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, ClipRegion clip, string text, FontVariant font, Equatable fill, FloatPoint2 position) => ShowText(builder, clip, text, font, fill, (DecorationEffect) null, position);

    /// <summary>
    /// Terminal overload for font and position input; the trailing null argument of
    /// FrameRendererBase is passed by both terminal overloads.
    /// </summary>
    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, ClipRegion clip, string text, FontVariant font, Equatable fill, DecorationEffect decoration, FloatPoint2 position)
    {
        TextFormat format = new TextFormat(font);
        format.SetOrigin((Vector2) position);
        return builder.CloneWith((ContentOperator) new FrameRendererBase(clip, format, text, fill, decoration, null));
    }

    public static IGraphicsBuilder ShowText(this IGraphicsBuilder builder, ClipRegion clip, TextFormat format, string text, Equatable fill, DecorationEffect decoration) => builder.CloneWith((ContentOperator) new FrameRendererBase(clip, format, text, fill, decoration, null));
}

internal static class ImageWriterHelper
{
  /// <summary>
  /// The range's first index selects the encoder family (0 to 4) and its format index selects the
  /// pixel format. A format index that maps to the default PixelFormat3 falls back to Bgra32. The
  /// compact flag from LayoutHelpers feeds every CreateConfiguration call, and any other first
  /// index throws NotSupportedException.
  /// </summary>
  internal static ImageEncoderBase CreateEncoder(this IIndexRange range, ImageFrame<Pixel> frame)
  {
    PixelFormat3 format = PixelFormatExtensions.FromIndex(range.GetFormatIndex());
    if (format == default(PixelFormat3))
      format = PixelFormat3.Bgra32;
    bool compact = LayoutHelpers.IsCompact(range);
    CompressionType2? compression;
    ColorType? colorType;
    switch (range.GetFirstIndex())
    {
      case 0:
        ImageEncoder2 rasterEncoder = new ImageEncoder2();
        rasterEncoder.SetConfiguration(ImageCodec.FrameEncoder.CreateConfiguration(null, compact));
        rasterEncoder.SetFormat(ImageCodec.FrameEncoder.ToBitsPerPixel(PixelFormatExtensions.GetBitsPerPixel(format)));
        // Metadata skipping is switched on exactly when the pixel format has an alpha channel.
        rasterEncoder.SetSkipMetadata(PixelFormatExtensions.HasAlpha(format));
        return rasterEncoder;
      case 1:
        ImageEncoder4 transformEncoder = new ImageEncoder4();
        transformEncoder.SetTransform(ImageCodec.FrameEncoder.CreateConfiguration(null, compact));
        return transformEncoder;
      case 2:
        ImageEncoder colorEncoder = new ImageEncoder();
        colorEncoder.SetSecondOption(ImageCodec.FrameEncoder.GetColorMode(PixelFormatExtensions.GetColorSpace(format)));
        return colorEncoder;
      case 3:
        BitDepth2? bitDepth;
        // Color type and bit depth are both derived from the pixel format; bit depth comes back
        // through the out parameter.
        colorType = ImageCodec.FrameEncoder.GetColorType(format, out bitDepth);
        EncoderOptions3 pngOptions = new EncoderOptions3();
        pngOptions.SetConfiguration(ImageCodec.FrameEncoder.CreateConfiguration(null, compact));
        pngOptions.SetColorType(colorType);
        pngOptions.SetBitDepth(bitDepth);
        pngOptions.SetFilter(PngFilterType2.Adaptive);
        pngOptions.SetCompressionLevel(CompressionLevel2.Level6);
        return pngOptions;
      case 4:
        // The last index of the range picks an entry in CompressionTypes; a null entry means no
        // explicit choice. For example, a null entry with BlackWhite format gives CcittGroup4Fax,
        // and a null entry with Bgra32 gives Deflate.
        compression = ImageCodec.FrameEncoder.CompressionTypes[range.GetLastIndex()];
        TiffImageEncoder tiffEncoder = new TiffImageEncoder();
        tiffEncoder.SetConfiguration(ImageCodec.FrameEncoder.CreateConfiguration(null, compact));
        tiffEncoder.SetBitsSetting(ImageCodec.FrameEncoder.GetBitsSetting(PixelFormatExtensions.GetBitsPerPixel(format), compression));
        tiffEncoder.SetCompression(compression ?? (format != PixelFormat3.BlackWhite ? CompressionType2.Deflate : CompressionType2.CcittGroup4Fax));
        tiffEncoder.SetCompressionLevel(CompressionLevel.Level6);
        return tiffEncoder;
      default:
        throw new NotSupportedException(ResourceStrings.ResolveString(1898157288));
    }
  }
}

/// <summary>
/// Immutable byte-string element whose equality compares bytes by value, together with the text
/// flag and the base element's equality.
/// </summary>
internal sealed class BinaryString : ElementBase, IEquatable<BinaryString>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly byte[] data;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly bool isName;

  public BinaryString(byte[] data)
    : this(data, false, CurveKind.Unknown)
  {
  }

  public BinaryString(byte[] data, bool isName)
    : this(data, isName, CurveKind.Unknown)
  {
  }

  /// <summary>
  /// All constructors go through here, and the element is registered with the base as
  /// IccTagType.Data.
  /// </summary>
  public BinaryString(byte[] data, bool isName, CurveKind lexType)
    : base(IccTagType.Data, lexType)
  {
    this.data = data ?? throw new ArgumentException(ResourceStrings.ResolveString(1898439247));
    this.isName = isName;
  }

  public byte[] GetData() => this.data;

  public bool IsAsciiText() => this.isName;

  /// <summary>
  /// Decodes with ASCII only when the flag is set, otherwise returns null. .NET's ASCII decoder
  /// turns bytes above 127 into '?', so those cannot be recovered from the text.
  /// </summary>
  public string GetAsciiText()
  {
    return this.IsAsciiText() ? Encoding.ASCII.GetString(this.GetData(), 0, this.GetData().Length) : (string) null;
  }

  public override bool Equals(ElementBase other) => other is BinaryString other1 && this.Equals(other1);

  public bool Equals(BinaryString other)
  {
    if (other == null)
      return false;
    if (this == other)
      return true;
    // The reference check short-circuits the byte comparison; SequenceEqual on spans compares
    // length and then contents.
    return base.Equals((ElementBase) other) && ((ReadOnlySpan<byte>) this.GetData()).SequenceEqual<byte>((ReadOnlySpan<byte>) other.GetData()) && this.IsAsciiText() == other.IsAsciiText();
  }

  public override bool Equals(object obj) => obj is BinaryString other && this.Equals(other);

  /// <summary>
  /// Hashes the full byte content together with the base key and the flag. HashCode is seeded per
  /// process, so values differ between runs and must not be persisted.
  /// </summary>
  public override int GetHashCode()
  {
    HashCode dataHash = new HashCode();
    dataHash.AddBytes(this.GetData());
    return HashCode.Combine<IccTagType, int, bool>(this.GetKey(), dataHash.ToHashCode(), this.IsAsciiText());
  }
}

/// <summary>
/// Pairs a payload with its pixel format, plus an optional converter and the converter's source
/// key.
/// </summary>
internal struct TypedValue2<T0>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public PixelFormat3 kind;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public T0 data;
  /// <summary>
  /// Format of the value data; the constructor defaults it to kind when no separate format is
  /// given.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public PixelFormat3 valueKind;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public PixelConverter2 valueData;
  /// <summary>
  /// Taken from valueData.GetSourceKey() at construction; null when no converter is given.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public PixelConverter2 sourceKey;

  public TypedValue2(PixelFormat3 key, T0 data, PixelFormat3? valueDataKey = null, PixelConverter2 valueData = null)
  {
    this.kind = key;
    this.data = data;
    this.valueKind = valueDataKey.GetValueOrDefault(key);
    this.valueData = valueData;
    this.sourceKey = valueData != null ? valueData.GetSourceKey() : (PixelConverter2) null;
  }
}

/// <summary>
/// Holds the script, feature and lookup lists of a font layout table. Read must build it before
/// ApplyLookups can shape glyphs with it.
/// </summary>
internal sealed class GlyphLayout : ReservedBase
{
  private readonly CharMap scriptTable;
  private readonly IfdDirectory featureTable;
  private readonly IndexedSegmentTable lookupTable;
  /// <summary>
  /// The two feature tags below get special handling: neutral-script text falls back to Latin when
  /// looking them up, and ApplyLookups reports whether either one applied.
  /// </summary>
  private static readonly FourCharCode FirstTrackedFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898421833));
  private static readonly FourCharCode SecondTrackedFeature = FourCharCode.FromString(ResourceStrings.ResolveString(1898421884));

  public GlyphLayout(CharMap scripts, IfdDirectory features, IndexedSegmentTable lookups)
  {
    this.scriptTable = scripts;
    this.featureTable = features;
    this.lookupTable = lookups;
  }

  public CharMap ScriptTable => this.scriptTable;

  public IfdDirectory GetFeatureTable() => this.featureTable;

  public IndexedSegmentTable GetLookupTable() => this.lookupTable;

  /// <summary>
  /// Returns null when the font has no such table; the table reader is disposed once parsing ends.
  /// </summary>
  public static GlyphLayout Read(FontFile2 font)
  {
    ByteReader reader;
    if (!font.TryOpenTable(ResourceStrings.ResolveString(1898421879), out reader))
      return (GlyphLayout) null;
    using (reader)
      return GlyphLayout.Read(reader);
  }

  /// <summary>
  /// The header is read field by field in order: major version (skipped), minor version, then
  /// 16-bit offsets to the script, feature and lookup lists. Minor version 1 carries one more
  /// 32-bit field, which is read and discarded so the position stays consistent; the three lists
  /// are then parsed at their offsets.
  /// </summary>
  internal static GlyphLayout Read(ByteReader reader)
  {
    reader.ReadUInt16();
    ushort minorVersion = reader.ReadUInt16();
    ushort scriptListOffset = reader.ReadOffset16();
    ushort featureListOffset = reader.ReadOffset16();
    ushort lookupListOffset = reader.ReadOffset16();
    if (minorVersion == (ushort) 1)
      reader.ReadUInt32();
    CharMap scripts = CharMap.Read(reader, scriptListOffset);
    IfdDirectory features = IfdDirectory.ReadDirectory(reader, featureListOffset);
    IndexedSegmentTable lookups = IndexedSegmentTable.Read(reader, lookupListOffset);
    return new GlyphLayout(scripts, features, lookups);
  }

  /// <summary>
  /// Walks the buffer and starts a run at each glyph owned by the context, extending it while
  /// scripts agree. Common, Unknown and Inherited glyphs join either neighbour, and a neutral run
  /// takes the script of the first real script it meets. For example, Common, Latin, Latin, Arabic
  /// gives a run of three, because the run adopts Latin and then breaks at Arabic. Work is capped
  /// by maxGlyphs and maxOperations, both derived from the glyph count.
  /// </summary>
  public bool ApplyLookups(ShapingContext context, AnnotationCollection glyphs, out bool trackedFeatureApplied)
  {
    int maxGlyphs = GlyphHelpers.ToFixed26Size(glyphs.Count());
    int maxOperations = GlyphHelpers.ToFixed10Size(glyphs.Count());
    int operations = 0;
    bool limitReached = false;
    bool applied = false;
    trackedFeatureApplied = false;
    for (int index = 0; index < glyphs.Count(); index++)
    {
      if (glyphs.IsOwnedBy(context, index))
      {
        Script2 script = CodePoint.GetScript(glyphs[index].GetCodePoint());
        int runStart = index;
        int runLength = 1;
        // Extension checks only the scripts of following glyphs, not whether the context owns
        // them.
        while (index < glyphs.Count() - 1)
        {
          Script2 nextScript = CodePoint.GetScript(glyphs[index + 1].GetCodePoint());
          if (nextScript != script && script != Script2.Common && script != Script2.Unknown && script != Script2.Inherited && nextScript != Script2.Common && nextScript != Script2.Unknown && nextScript != Script2.Inherited)
            break;
          if (script is Script2.Unknown or Script2.Common or Script2.Inherited)
            script = nextScript;
          index++;
          runLength++;
          if (index >= maxGlyphs)
            break;
        }
        FourCharCode scriptTag = this.GetScriptTag(script);
        RenderPipeline shaper = ShaperFactory.Create(script, scriptTag, glyphs.GetProperties());
        // A shaper whose canvas option is the default zeroes mark advances before its stages run;
        // PostGpos shapers do this after the lookups instead.
        if (shaper.GetCanvas() == default(ShapingOptions))
          GlyphLayout.ZeroMarkAdvances(context, glyphs, runStart, runLength);
        shaper.Render(glyphs, runStart, runLength);
        IEnumerable<RenderItem> stages = shaper.EnumerateItems();
        // The cursor is shared by all stages and lookups of this run; each lookup resets it to the
        // run start.
        MarkContext cursor = new MarkContext(context, glyphs, runStart, default(ParseContext2));
        foreach (RenderItem stage in stages)
        {
          stage.Begin(glyphs, runStart, runLength);
          FourCharCode stageFeature = stage.GetFeatureTag();
          List<(FourCharCode, ushort, LookupEntry)> lookups;
          // Lookups come back sorted by lookup index, so they apply in list order rather than
          // feature order.
          if (this.TryGetLookups(in stageFeature, script, out lookups))
          {
            foreach ((FourCharCode, ushort, LookupEntry) lookup in lookups)
            {
              FourCharCode featureTag = lookup.Item1;
              cursor.Reset(runStart, lookup.Item3.GetContext());
              while (cursor.GetIndex() < runStart + runLength)
              {
                // The post-increment allows exactly maxOperations cursor steps in the whole call.
                // With a limit of 3, steps 0, 1 and 2 run and the fourth attempt stops. Reaching
                // the limit ends every loop, skips stage.End for the current stage, and returns
                // right after this run is finished off.
                if (operations++ >= maxOperations)
                {
                  limitReached = true;
                  break;
                }
                if (!GlyphLayout.HasFeature(glyphs[cursor.GetIndex()].GetFeatures(), in featureTag))
                {
                  cursor.Advance();
                }
                else
                {
                  // The remaining length is counted from the cursor to the run end; for a run
                  // starting at 10 with length 5 and the cursor at 12, that is 5 - 2 = 3.
                  bool lookupApplied = lookup.Item3.TryApplyToAll(context, this, glyphs, lookup.Item1, cursor.GetIndex(), runLength - (cursor.GetIndex() - runStart));
                  trackedFeatureApplied |= lookupApplied && (featureTag == GlyphLayout.FirstTrackedFeature || featureTag == GlyphLayout.SecondTrackedFeature);
                  applied |= lookupApplied;
                  cursor.Advance();
                }
              }
              if (limitReached)
                break;
            }
          }
          if (limitReached)
            break;
          stage.End(glyphs, runStart, runLength);
        }
        if (shaper.GetCanvas() == ShapingOptions.PostGpos)
          GlyphLayout.ZeroMarkAdvances(context, glyphs, runStart, runLength);
        // Cursive offsets are applied before mark offsets, so marks see their bases'
        // cursive-adjusted positions.
        GlyphLayout.ApplyCursiveOffsets(glyphs, runStart, runLength);
        GlyphLayout.ApplyMarkOffsets(glyphs, runStart, runLength);
        GlyphLayout.SyncGeometry(context, glyphs, runStart, runLength);
        // Stops after the run that reached the glyph cap or the operation limit, returning
        // whatever was applied so far.
        if (index >= maxGlyphs | limitReached)
          return applied;
      }
    }
    return applied;
  }

  /// <summary>
  /// The two tracked features on neutral-script text are looked up under Latin. If no mapped tag
  /// matches, the first script record is used. A non-null primary table is used alone; otherwise
  /// every subtable of the script record contributes features.
  /// </summary>
  private bool TryGetLookups(in FourCharCode feature, Script2 script, [NotNullWhen(true)] out List<(FourCharCode, ushort, LookupEntry)> lookups)
  {
    bool useLatin = feature == GlyphLayout.FirstTrackedFeature || feature == GlyphLayout.SecondTrackedFeature;
    if (useLatin)
      useLatin = script is Script2.Unknown or Script2.Common or Script2.Inherited;
    if (useLatin)
      script = Script2.Latin;
    if (this.ScriptTable == null)
    {
      lookups = null;
      return false;
    }
    FontSubtableSet scriptRecord = this.ScriptTable.GetFirst();
    FourCharCode[] scriptTags = ScriptTagMap.GetTags()[script];
    for (int index = 0; index < scriptTags.Length; index++)
    {
      FontSubtableSet candidate;
      if (this.ScriptTable.TryGetValue((FourCharCode) scriptTags[index].GetValue(), out candidate))
      {
        scriptRecord = candidate;
        break;
      }
    }
    RawIfdValue primary = scriptRecord.PrimaryTable;
    if (primary != null)
    {
      lookups = this.CollectLookups(in feature, new RawIfdValue[] { primary });
      return lookups.Count > 0;
    }
    lookups = this.CollectLookups(in feature, scriptRecord.GetSubtables());
    return lookups.Count > 0;
  }

  /// <summary>
  /// Returns the first tag mapped to the script that the font's script list contains, or the
  /// default tag when there is no script list or no match.
  /// </summary>
  private FourCharCode GetScriptTag(Script2 script)
  {
    if (this.ScriptTable == null)
      return default(FourCharCode);
    FourCharCode[] scriptTags = ScriptTagMap.GetTags()[script];
    for (int index = 0; index < scriptTags.Length; index++)
    {
      FontSubtableSet candidate;
      if (this.ScriptTable.TryGetValue((FourCharCode) scriptTags[index].GetValue(), out candidate))
        return scriptTags[index];
    }
    return default(FourCharCode);
  }

  /// <summary>
  /// Feature indices from each table select feature records, and every lookup index of a record
  /// whose tag matches is appended with its entry. Duplicates are kept. Sorting by lookup index
  /// turns 7, 2, 5 into 2, 5, 7; ushort values subtract as int, so the comparison cannot overflow.
  /// </summary>
  private List<(FourCharCode, ushort, LookupEntry)> CollectLookups(in FourCharCode feature, RawIfdValue[] tables)
  {
    List<(FourCharCode, ushort, LookupEntry)> result = new List<(FourCharCode, ushort, LookupEntry)>();
    for (int tableIndex = 0; tableIndex < tables.Length; tableIndex++)
    {
      ushort[] featureIndices = tables[tableIndex].GetData();
      for (int index = 0; index < featureIndices.Length; index++)
      {
        LookupTable2 featureRecord = this.GetFeatureTable().GetEntries()[(int) featureIndices[index]];
        FourCharCode tag = featureRecord.GetHeader();
        if (feature == tag)
        {
          foreach (ushort lookupIndex in featureRecord.GetValues())
          {
            LookupEntry entry = this.GetLookupTable().GetItems()[(int) lookupIndex];
            result.Add((tag, lookupIndex, entry));
          }
        }
      }
    }
    result.Sort((left, right) => left.Item2 - right.Item2);
    return result;
  }

  /// <summary>
  /// A glyph takes part only if its flag list has an entry for the tag with the flag set; a present
  /// but unset entry does not count.
  /// </summary>
  private static bool HasFeature(List<ReferenceFlag> flags, in FourCharCode feature)
  {
    for (int index = 0; index < flags.Count; ++index)
    {
      ReferenceFlag flag = flags[index];
      if (flag.GetReference() == feature && flag.GetFlag())
        return true;
    }
    return false;
  }

  /// <summary>
  /// The cursive attachment is stored as an offset relative to the glyph, so glyph 3 with
  /// attachment 2 links to glyph 5. If the target falls past the run end, the method returns, and
  /// later glyphs in the run get no cursive adjustment.
  /// </summary>
  private static void ApplyCursiveOffsets(AnnotationCollection glyphs, int start, int length)
  {
    TextFlowDirection direction = glyphs.GetProperties().GetFlowDirection();
    for (int offset = 0; offset < length; offset++)
    {
      int glyphIndex = offset + start;
      GlyphInfo2 glyph = glyphs[glyphIndex];
      if (glyph.GetCursiveAttachment() != -1)
      {
        int attachedIndex = glyph.GetCursiveAttachment() + glyphIndex;
        if (attachedIndex >= start + length)
          return;
        GlyphInfo2 attached = glyphs[attachedIndex];
        // Glyphs that CanUseUprightGlyph rejects for this flow direction take the attached glyph's
        // Top; the others take its Left.
        if (!GlyphHelpers.CanUseUprightGlyph(glyph.GetCodePoint(), direction))
        {
          RectangleState position = glyph.GetPosition();
          position.SetTop(position.GetTop() + attached.GetPosition().GetTop());
        }
        else
        {
          RectangleState position = glyph.GetPosition();
          position.SetLeft(position.GetLeft() + attached.GetPosition().GetLeft());
        }
      }
    }
  }

  /// <summary>
  /// Unlike the cursive pass, the mark attachment is an absolute index of the base glyph. The mark
  /// first gets the base's Left and Top offsets added, and then the advances (Right and Bottom, the
  /// values ZeroMarkAdvances clears) of the glyphs between them.
  /// </summary>
  private static void ApplyMarkOffsets(AnnotationCollection glyphs, int start, int length)
  {
    for (int offset = 0; offset < length; offset++)
    {
      int glyphIndex = offset + start;
      GlyphInfo2 glyph = glyphs[glyphIndex];
      if (glyph.GetMarkAttachment() != -1)
      {
        int baseIndex = glyph.GetMarkAttachment();
        GlyphInfo2 other = glyphs[baseIndex];
        RectangleState position = glyph.GetPosition();
        position.SetLeft(position.GetLeft() + other.GetPosition().GetLeft());
        position = glyph.GetPosition();
        position.SetTop(position.GetTop() + other.GetPosition().GetTop());
        // With the default direction, the advances of the glyphs from the base up to the mark are
        // subtracted. For a base at 2 and a mark at 4, that means glyphs 2 and 3. Otherwise glyphs
        // 3 and 4 are added, running from after the base through the mark itself.
        if (glyph.GetAttachmentDirection() == default)
        {
          for (int index = baseIndex; index < glyphIndex; index++)
          {
            other = glyphs[index];
            position = glyph.GetPosition();
            position.SetLeft(position.GetLeft() - other.GetPosition().GetRight());
            position = glyph.GetPosition();
            position.SetTop(position.GetTop() - other.GetPosition().GetBottom());
          }
        }
        else
        {
          for (int index = baseIndex + 1; index < glyphIndex + 1; index++)
          {
            other = glyphs[index];
            position = glyph.GetPosition();
            position.SetLeft(position.GetLeft() + other.GetPosition().GetRight());
            position = glyph.GetPosition();
            position.SetTop(position.GetTop() + other.GetPosition().GetBottom());
          }
        }
      }
    }
  }

  /// <summary>
  /// Clears the Right and Bottom values of every glyph in the run that GlyphHelpers classifies as a
  /// mark, so marks take no space of their own.
  /// </summary>
  private static void ZeroMarkAdvances(ShapingContext context, AnnotationCollection glyphs, int start, int length)
  {
    for (int offset = 0; offset < length; offset++)
    {
      int glyphIndex = offset + start;
      GlyphInfo2 glyph = glyphs[glyphIndex];
      if (GlyphHelpers.IsMarkGlyph(context, glyph.GetGlyphId(), glyph))
      {
        glyph.GetPosition().SetRight(0);
        glyph.GetPosition().SetBottom(0);
      }
    }
  }

  /// <summary>
  /// Runs last in ApplyLookups, after all offsets are final, and hands each glyph of the run back
  /// to the collection to sync with the context.
  /// </summary>
  private static void SyncGeometry(ShapingContext context, AnnotationCollection glyphs, int start, int length)
  {
    for (int offset = 0; offset < length; offset++)
    {
      int glyphIndex = offset + start;
      glyphs.SyncGeometry(context, glyphIndex);
    }
  }
}
