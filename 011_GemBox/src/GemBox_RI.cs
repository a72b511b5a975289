/*
 * Gathers several internal helpers that share only this file. Span extensions wrap text in reader
 * types, measure it, and count the items a reader yields. A property-store adapter stores a line
 * cap as a PDF integer. A document collection ties each document to its owning node. A job reads a
 * status register and builds an InlineImageWriter from seeds. A node tree mirrors compound
 * storage, and a simple font type is limited to Type1 and MMType1.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Collections;

/// <summary>
/// String overloads turn the text into a span with AsSpan and call the ReadOnlySpan overload. Span
/// overloads repeat the ReadOnlySpan logic instead of forwarding, so a change to one must be copied
/// to the other.
/// </summary>
internal static class SpanExtensions2
{
  public static iev ToTokenReader(this ReadOnlySpan<Char> text)
  {
    return new iev(text);
  }
  public static iev ToTokenReader(this Span<Char> text)
  {
    return new iev(text);
  }

  /// <returns>An <c>int</c> value.</returns>
  public static Int32 Measure(this String text)
  {
    // AsSpan turns a null string into an empty span, so calling this on a null string does not
    // throw here.
    return SpanExtensions2.Measure(text.AsSpan());
  }

  /// <returns>An <c>int</c> value.</returns>
  public static Int32 Measure(this ReadOnlySpan<Char> text)
  {
    return GlyphId.botr(text);
  }

  /// <returns>An <c>int</c> value.</returns>
  public static Int32 Measure(this Span<Char> text)
  {
    return GlyphId.botr(text);
  }

  public static akx ToCharReader(this ReadOnlySpan<Char> text)
  {
    return new akx(text);
  }
  public static akx ToCharReader(this Span<Char> text)
  {
    return new akx(text);
  }

  /// <returns>An <c>int</c> value.</returns>
  public static Int32 CountItems(this String text)
  {
    return SpanExtensions2.CountItems(text.AsSpan());
  }

  /// <returns>An <c>int</c> value.</returns>
  public static Int32 CountItems(this ReadOnlySpan<Char> text)
  {
    // Counts how many times the reader's stn() returns true. If the first call returns false, the
    // result is 0; three true calls followed by a false give 3.
    Int32 count;
    count = 0;
    akx reader;
    reader = new akx(text);
    while (reader.stn())
      count += 1;
    return count;
  }

  /// <returns>An <c>int</c> value.</returns>
  public static Int32 CountItems(this Span<Char> text)
  {
    // Same counting loop as the ReadOnlySpan overload; keep the two in step.
    Int32 count;
    count = 0;
    akx reader;
    reader = new akx(text);
    while (reader.stn())
      count += 1;
    return count;
  }


}

/// <summary>
/// Adapts a line-cap value to the property-store contract. GetProperty wraps the stored cap as a
/// PdfInteger, SetProperty casts the integer back to LineCap2, and equality and hashing both use
/// that integer. Every PdfValue passed in must be a PdfInteger, or the casts throw
/// InvalidCastException.
/// </summary>
internal sealed class ValueConverter3 : IPropertyStore
{

  public ValueConverter3()
  {
  }

  [System.Runtime.CompilerServices.SpecialName]
  public VersionedName GetColorTable()
  {
    return Annotation2.baem;
  }
  public void ApplyRule(ColorRange range, Annotation2 annotation)
  {
    // GetValueOrDefault turns a missing value from the annotation into the default of its type
    // instead of throwing.
    GraphicsStateExtensions.SetStrokeLineCap(range, annotation.bafx().GetValueOrDefault(), true);
  }

  public PdfValue GetProperty(PropertySet properties)
  {
    return PdfInteger.bqgf((Int32)properties.SecondPart().bucb());
  }
  public void SetProperty(PropertySet properties, PdfValue value)
  {
    properties.SecondPart().bucc((LineCap2)((PdfInteger)(object)value).bqgd());
  }
  public bool IsSameValue(PdfValue first, PdfValue second)
  {
    // Compares the same integer that ComputeHash returns, so values that are equal here always
    // hash the same.
    return ((PdfInteger)(object)first).bqgd() == ((PdfInteger)(object)second).bqgd();
  }

  /// <returns>An <c>int</c> value.</returns>
  public Int32 ComputeHash(PdfValue value)
  {
    return ((PdfInteger)(object)value).bqgd();
  }


}

/// <summary>
/// Holds the PdfDocument items that belong to one DataNode. Add links each document to the owner
/// through a new Document4 source. Remove and Clear unlink documents by setting their file source
/// to null. MoveTo keeps the existing source but points it at another node.
/// </summary>
[System.Diagnostics.DebuggerTypeProxyAttribute(typeof(EnumerableDebugView<PdfDocument>))]
internal sealed class NodeCursor : IEnumerable<PdfDocument>, System.Collections.IEnumerable
{
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly DataNode owner;
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  private readonly IList<PdfDocument> items = new List<PdfDocument>();

  internal NodeCursor(DataNode owner)
  {
    this.owner = owner;
  }

  public DataNode GetOwner()
  {
    return this.owner;
  }
  public Int32 Count
  {
    get
    {
      return this.items.Count;
    }

  }

  private static void Attach(PdfDocument document, Document4 source)
  {
    document.SetFileSource(source);
  }

  private static void Detach(PdfDocument document)
  {
    document.SetFileSource(null);
  }
  internal void Add(PdfDocument document)
  {
    Document4 source;
    // The last argument is true only while the owner is in Writing mode.
    source = new Document4(this.GetOwner(), document.GetNativeDictionary(), this.GetOwner().State() == AccessMode.Writing);
    this.items.Add(document);
    NodeCursor.Attach(document, source);
    // Owner attributes are copied into the document's dictionary only in Reading mode. The source
    // is attached first because CopyEntries resolves values through it.
    if (this.GetOwner().State() == AccessMode.Reading)
      this.CopyEntries(document.GetNativeDictionary(), source);
  }
  internal Boolean Remove(PdfDocument document)
  {
    NodeCursor.Detach(document);
    return this.items.Remove(document);
  }
  /// <summary>
  /// Does not detach the document. Its existing FileSource is repointed to the target and the
  /// document joins the target's list. If the document was not in this list, Remove just returns
  /// false and the move still goes ahead.
  /// </summary>
  internal void MoveTo(PdfDocument document, DataNode target)
  {
    this.items.Remove(document);
    document.FileSource.SetSource(target);
    target.GetCursor().items.Add(document);
  }
  /// <summary>
  /// Each document is detached before the list is emptied, so none keeps a source that points at
  /// this owner.
  /// </summary>
  internal void Clear()
  {
    foreach (PdfDocument current in this)
      NodeCursor.Detach(current);
    this.items.Clear();
  }
  private void CopyEntries(PdfDictionary dictionary, Document4 source)
  {
    ICollection<BinarySequence> children;
    children = this.GetOwner().GetChildren();
    using (PdfDictionary.AttributeEnumerator enumerator = this.GetOwner().DescriptorView.__n0d8e5e3c3b12b1168780a410().bikw())
      while (enumerator.MoveNext())
      {
        NamedValue current;
        current = enumerator.Current;
        // Copies every attribute whose name is not among the owner's children. OptionalBounds is
        // always copied, even when it is also a child name. Each value passes through
        // source.Resolve before it is added.
        if (!children.Contains(current.GetName()) || current.GetName().Equals(ContentDictionary.OptionalBounds.GetName()))
          dictionary.Add(current.GetName(), (source.Resolve(current.GetValue(), false)));
      }
    dictionary.blgf();
  }


  public IEnumerator<PdfDocument> GetEnumerator()
  {
    return this.items.GetEnumerator();
  }
  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
  {
    return this.items.GetEnumerator();
  }


}

/// <summary>
/// Supplies fixed prefix, suffix and separator strings from the string table. The description is
/// one table string followed by uvk() as text.
/// </summary>
internal sealed class NamedScope : hsz
{

  public NamedScope(DefinitionContext context, Int32 index) : base((context), (index))
  {
  }

  /// <returns>A <c>string</c> value.</returns>
  [System.Runtime.CompilerServices.SpecialName]
  public override String GetPrefix()
  {
    return StringTable.bvwc(-1060854773);
  }
  /// <returns>A <c>string</c> value.</returns>
  [System.Runtime.CompilerServices.SpecialName]
  public override String GetSuffix()
  {
    return StringTable.bvwc(-1060854699);
  }
  /// <returns>A <c>string</c> value.</returns>
  [System.Runtime.CompilerServices.SpecialName]
  public override String GetDescription()
  {
    return StringTable.bvwc(-1060854302) + this.uvk().ToString();
  }
  /// <returns>A <c>string</c> value.</returns>
  [System.Runtime.CompilerServices.SpecialName]
  public override String GetSeparator()
  {
    return StringTable.bvwc(-1060854285);
  }

}

/// <summary>
/// Carries render settings, a configuration value and two optional handlers. The public constructor
/// leaves both handlers null. CreateProcessor passes this binding into the new processor so it can
/// read these values.
/// </summary>
internal sealed class ProcessorBinding : ExpressionArg
{
  private readonly RenderSettings settings;
  private readonly IValue configuration;
  private readonly ckj primaryHandler;
  private readonly ckj secondaryHandler;

  public ProcessorBinding(RenderSettings settings, IValue configuration)
  {
    this.configuration = configuration;
    this.settings = settings;
  }
  internal ProcessorBinding(RenderSettings settings, IValue configuration, ckj primaryHandler, ckj secondaryHandler)
  {
    this.configuration = configuration;
    this.primaryHandler = primaryHandler;
    this.secondaryHandler = secondaryHandler;
    this.settings = settings;
  }

  public RenderSettings GetSource()
  {
    return this.settings;
  }

  public IValue GetConfiguration()
  {
    return this.configuration;
  }

  internal ckj GetPrimaryHandler()
  {
    return this.primaryHandler;
  }

  internal ckj GetSecondaryHandler()
  {
    return this.secondaryHandler;
  }
  public ImageProcessor<TPixel> CreateProcessor<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds)
    where TPixel : unmanaged, IPixel<TPixel>
  {
    return new glw<TPixel>((context), (this), (canvas), (bounds));
  }


}

/// <summary>
/// Reads a status register and then builds an InlineImageWriter. Its data comes either from a
/// stored source id or from the randomizer, and the writer is finally either combined into a mask
/// or stored back through wgg.
/// </summary>
internal sealed class ChunkRenderJob : ShortCheckBase
{
  private Boolean useMask;
  private Int32 sourceMode;
  private Int32[] sourceIds;
  private BasicStatusRegister status = new BasicStatusRegister();

  public ChunkRenderJob(DebugSettings settings, Boolean useMask, Int32[] sourceIds, Int32 sourceMode) : base((settings))
  {
    this.useMask = useMask;
    this.sourceIds = sourceIds;
    this.sourceMode = sourceMode;
  }

  public override void Execute()
  {
    if (DebugSettings.Enabled)
    {
      Console.WriteLine(StringTable.bvwc(-1060749344));
    }
    // The base step runs before the status register is read, and the register must be loaded
    // before any GetIndex lookup below.
    base.Execute();
    this.ReadStatus();
    InlineImageWriter lut;
    Int16[] byteRatio;
    byteRatio = new Int16[2];
    Int16[] byteDenominator;
    byteDenominator = new Int16[2];
    Int32 mode;
    mode = this.status.GetIndex(StringTable.bvwc(-1060749418));
    // Only mode 0 fills the ratio arrays. The call order places the four wgh() results as
    // ratio[0], denominator[0], ratio[1], denominator[1]. In any other mode both arrays stay {0,
    // 0}.
    if (mode == 0)
    {
      byteRatio[0] = wgh();
      byteDenominator[0] = wgh();
      byteRatio[1] = wgh();
      byteDenominator[1] = wgh();
    }
    SeedGenerator generator;
    InlineImageWriter data;
    // The randomizer grows only when the second seed is -1 and FourthSeed + SecondSeed is larger
    // than boha(). For example, seeds 40 and 30 give 70, so a randomizer reporting 64 is resized
    // to 70.
    if (this.sourceMode == 0 || this.useMask)
    {
      generator = wgg.abis(wgc.bwah());
      InlineImageWriter defaultReference;
      defaultReference = generator.GetRandomizer();
      if (generator.GetSecondSeed() == -1 && this.FourthSeed + this.SecondSeed > defaultReference.boha())
        defaultReference.bohf((this.FourthSeed + this.SecondSeed), generator.GetEntropyPool().GetIndex(BitFieldModule.FirstBitKey));
    }
    // A sourceMode above 1 returns after the optional resize, so no writer is built.
    if (this.sourceMode > 1)
    {
      if (DebugSettings.Enabled)
        Console.WriteLine(StringTable.bvwc(-1060749358));
      return;
    }
    if (this.sourceMode == 1)
    {
      // Reads sourceIds[0], so the array must have at least one element when sourceMode is 1.
      data = wgg.abjj(this.sourceIds[0]);
    }
    else
    {
      data = wgg.abis(wgc.bwah()).GetRandomizer().bohc((this.ThirdSeed), (this.FourthSeed), (this.FirstSeed), (this.SecondSeed));
    }
    wge.nxc(mode, null);
    wge.nxd();
    Boolean isEnabled;
    // The flag is on for any non-zero value at this status index.
    isEnabled = this.status.GetIndex(StringTable.bvwc(-1060750628)) != 0;
    lut = new InlineImageWriter((this.FirstSeed), (this.SecondSeed), wge, wgd, wgf);
    lut.bogt(mode, (isEnabled), data, 0L, 0L, byteRatio, byteDenominator);
    // The mask path merges lut into the randomizer's writer using ThirdSeed, FourthSeed and the
    // generator flag. The other path calls bohg on lut and then hands it to wgg.abji.
    if (this.useMask)
    {
      InlineImageWriter mask;
      mask = wgg.abis(wgc.bwah()).GetRandomizer();
      Int32 flag;
      flag = (this.Generator.GetIndex(BitFlagsWriter.FlagKey));
      mask.bogx(lut, (this.ThirdSeed), (this.FourthSeed), (flag));
    }
    else
    {
      lut.bohg(this.wgi().bwac());
      wgg.abji(lut);
    }
  }
  /// <summary>
  /// Loads one Int16 from wgg.abjg() into the status register and logs it when debugging is on.
  /// </summary>
  private void ReadStatus()
  {
    Int16 value;
    value = wgg.abjg();
    this.status.ApplyValue(value);
    if (DebugSettings.Enabled)
      Console.WriteLine(StringTable.bvwc(-1060750846) + value.ToString());
  }

  /// <summary>
  /// Returns the job's own register instance, so changes made by the caller are seen by the job.
  /// </summary>
  public BasicStatusRegister GetStateBuffer()
  {
    return this.status;
  }

}

/// <summary>
/// Mirrors a CompoundStorage as a tree. Stream entries become leaves through etb.avst, and nested
/// storages become GroupNodes built recursively. Render writes the tree back as storages, and Clone
/// deep-copies it.
/// </summary>
internal sealed class GroupNode : hxd
{
  private IList<hxd> children;

  public GroupNode()
  {
  }

  public IList<hxd> GetChildren()
  {
    return this.children;
  }


  public void SetChildren(IList<hxd> children)
  {
    this.children = children;
  }
  private void AddChild(BlobBase entry)
  {
    hxd current;
    BlobStream stream;
    stream = (entry as BlobStream);
    CompoundStorage storage;
    if (stream != null)
    {
      current = etb.avst(stream);
    }
    else
    {
      storage = (entry as CompoundStorage);
      if (storage == null)
        throw new InvalidOperationException();
      current = GroupNode.CreateFrom(storage);
    }
    this.GetChildren().Add(current);
  }

  public static GroupNode CreateFrom(CompoundStorage storage)
  {
    GroupNode obj;
    obj = new GroupNode();
    obj.bqww(storage.aeco());
    // The child list must exist before VisitEntries runs, because AddChild appends to it.
    obj.SetChildren(new List<hxd>());
    GroupNode node;
    node = obj;
    storage.VisitEntries((new Action<BlobBase>(node.AddChild)), false);
    return node;
  }

  public override BlobBase Render(CompoundStorage storage)
  {
    CompoundStorage header;
    // Creates a sub-storage under the given storage, using this node's bqwv() value, and renders
    // every child into it in list order.
    header = storage.CreateStorage(this.bqwv());
    foreach (hxd child in this.GetChildren())
      child.Render(header);
    return header;
  }

  public override hxd Clone()
  {
    GroupNode obj;
    obj = new GroupNode();
    obj.bqww(this.bqwv());
    // Each child is cloned into a new list, so the copy shares no child nodes with the original.
    obj.SetChildren(this.GetChildren().Select<hxd, hxd>((n => n.Clone())).ToList<hxd>());
    return obj;
  }

}

/// <summary>
/// Simple font whose kind is limited to Type1 or MMType1. The static constructor registers a
/// dictionary factory with ObjectSource so matching dictionaries can be wrapped as this type.
/// </summary>
internal sealed class TypedFontSession : SimpleFont
{
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  private static readonly PdfObjectType2[] allowedTypes;

  static TypedFontSession()
  {
    // allowedTypes is set before the factory is registered; GetDefaultKind and SetDefaultKind both
    // check against it.
    allowedTypes = new PdfObjectType2[] { PdfObjectType2.Type1, PdfObjectType2.MMType1 };
    ObjectSource.tnn(PdfObjectFactory.ForDictionary<TypedFontSession>(dictionary => new TypedFontSession(dictionary)));
  }

  private TypedFontSession(PdfDictionary dictionary) : base((dictionary))
  {
  }
  internal TypedFontSession(ParserBase parser, GradientFunction function, CodeRange widths, DocumentContext context, CharMapBase descriptor, CharMap metrics) : base((parser), (function), (widths), (context), (descriptor), (metrics))
  {
  }
  /// <summary>
  /// The Unicode reader falls back to the standard encoding. A lookup built from bsps segments
  /// takes priority. Without those, an empty bspp list returns the bspr-based primary lookup, or
  /// btee when that is missing. Otherwise akj is built over bspp. Each later lookup receives
  /// primary as an argument.
  /// </summary>
  private protected override EmptyLookup2 CreateResult(TextStyle style)
  {
    SurrogatePairReader reader;
    reader = this.UnicodeMap ?? Defaults.GetStandardEncoding().shr();
    GlyphMapFactory.GlyphMapBuilder builder;
    builder = GlyphMapFactory.GlyphMapBuilder.sqh(style, this.adev(), false);
    GlyphMapFactory.ake primary;
    ArraySegment<byte>[] segments;
    primary = style.bspr(out segments) ? new GlyphMapFactory.ake(reader, segments, null, builder) : null;
    if (style.bsps(out segments))
      return new GlyphMapFactory.ake(reader, segments, primary, builder);
    EmptyLookup2 result;
    if (style.bspp().Count <= 0)
    {
      result = primary;
      if (primary == null)
        return EmptyLookup2.btee;
    }
    else
    {
      result = new GlyphMapFactory.akj(reader, style.bspp(), primary, builder);
    }
    return result;
  }

  /// <summary>
  /// Picks the map by descriptor type. A CharMap gives its shr(). A CharacterMap builds its font,
  /// passing Metrics only when its Fallback is null. No descriptor uses Metrics or else the
  /// standard encoding, and any other descriptor uses the standard encoding.
  /// </summary>
  private protected override SurrogatePairReader BuildUnicodeMap()
  {
    CharMapBase descriptor;
    descriptor = this.FontDescriptor;
    if (descriptor is CharMap charMap)
      return charMap.shr();
    if (descriptor is CharacterMap characterMap)
      return characterMap.BuildFont(characterMap.Fallback == null ? this.Metrics : null);
    if (descriptor == null)
      return this.Metrics?.shr() ?? Defaults.GetStandardEncoding().shr();
    return Defaults.GetStandardEncoding().shr();
  }

  internal static TypedFontSession Create()
  {
    TypedFontSession session;
    // Starts from a new empty dictionary; Initialize then sets the kind to Type1.
    session = new TypedFontSession(PdfDictionary.bika());
    session.Initialize();
    return session;
  }
  internal override void Initialize()
  {
    base.Initialize();
    this.SetDefaultKind(PdfObjectType2.Type1);
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal override PdfObjectType2 GetDefaultKind()
  {
    return PdfObjectHelper.aoly(this, true, false, allowedTypes);
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal override void SetDefaultKind(PdfObjectType2 kind)
  {
    PdfObjectHelper.aoma(this, kind, true, false, allowedTypes);
  }

  /// <summary>
  /// cfjg is tried first and becomes an hxq reader. Otherwise cfji is used: Type1C gives a
  /// CachedStreamReader, and OpenType gives the parsed program. If the program's bors() is null,
  /// the same stream is wrapped in a CachedStreamReader instead. Any other kind, or no font file,
  /// returns null.
  /// </summary>
  private protected override BinaryTableBase CreateStreamReader()
  {
    FontDictionary fontFile;
    fontFile = this.GetFontDescriptor().cfjg;

    if (fontFile != null)
    {
      return new hxq(fontFile.aupm());
    }

    fontFile = this.GetFontDescriptor().cfji;

    if (fontFile != null)
    {
      switch (fontFile.__nff178f52de5bf3299e4ecfc2())
      {
        case PdfObjectType2.Type1C:
          {
            return new CachedStreamReader(fontFile.aupm());
          }
        case PdfObjectType2.OpenType:
          {
            Stream stream = fontFile.aupm();
            OpenTypeFontProgram program = new OpenTypeFontProgram(stream);
            if (program.bors() == null)
              return new CachedStreamReader(stream);
            return program;
          }
      }
    }

    return null;
  }

  protected override CharMap BuildFallbackMetrics()
  {
    // Fallback metrics come from the font program only when the stream reader is an hxq; any other
    // reader, or none, gives the standard encoding.
    if ((this.adfa() as hxq) is not { } writable)
    {
      return Defaults.GetStandardEncoding();
    }
    return writable.bqzn();
  }

  private protected override CodeRange CreateWidthsFromDescriptor()
  {
    // Used only when the font has no width entries and adew().ued() names a standard font. The
    // standard font's layout supplies the widths, and an encoding entry applies differences using
    // that font's weights. Every other case uses the base widths.
    if (!this.HasWidthEntries())
    {
      StandardFontKind kind;
      if ((kind = this.adew().ued()) != StandardFontKind.None)
      {
        FormulaContext2 hog;
        hog = StandardFontLoader.GetStandardFont(kind);
        CodeRange data;
        data = hog.GetLayout();
        if (this.HasEncodingEntry())
          data = SimpleFont.ApplyDifferences(data, hog.GetWeights(), this.FontDescriptor);
        return data;
      }
    }

    return base.CreateWidthsFromDescriptor();
  }

}
