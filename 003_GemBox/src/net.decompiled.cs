/*
 * Several independent helpers live here. BarLayout computes bar rectangles for chart series and
 * maps them through each series' transform. AnnotationPropertyAdapter reads and writes boolean and
 * name entries in a dictionary taken from its owner. PageFilter wraps a predicate over HTML
 * elements. GlyphSubstitutionLookup applies a value record chosen by glyph id. IndexedView reads a
 * slice through an index slice. GlyphRangeTable maps code points to glyph ids through ranges read
 * from a binary table, and one parse yields one table per segment record, all sharing the same
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
/// <summary>
/// Lays out bars in the axes' value space first and applies the series transform last, so axis
/// reversal is done before the transform.
/// </summary>
internal sealed class BarLayout : ShapeBase
{
  internal BarLayout(ChartContext2 context)
    : base(context)
  {
  }

  protected override void RenderExtra()
  {
    ChartModel2 model = (ChartModel2) this.cwae().agvv();
    // Series whose Config is not inverted are laid out against bvug; the inverted ones are handled
    // below against bvuh.
    BarLayout.LayoutBars(model, model.bvug, ((IEnumerable<SolverContext>) model.bvuk).Where<SolverContext>((Func<SolverContext, bool>) (series => !series.Config.IsInverted())).ToArray<SolverContext>());
    // This returns when bvuh is null (null ?? true) or when its Definition.cehv() is false, so
    // inverted series are laid out only against an existing bvuh whose check passes.
    if (!model.bvuh?.Definition.cehv() ?? true)
      return;
    BarLayout.LayoutBars(model, model.bvuh, ((IEnumerable<SolverContext>) model.bvuk).Where<SolverContext>((Func<SolverContext, bool>) (series => series.Config.IsInverted())).ToArray<SolverContext>());
  }

  /// <summary>
  /// Builds one cluster of bars per category slot, with one bar per series. It returns at once on
  /// an empty array, which also keeps series[0] below in range.
  /// </summary>
  private static void LayoutBars(ChartModel2 model, AxisContext valueAxis, SolverContext[] series)
  {
    if (series.Length == 0)
      return;
    float categoryStart = (float) model.bvuf.GetStartValue();
    float categoryEnd = (float) model.bvuf.GetEndValue();
    float valueStart = (float) valueAxis.GetStartValue();
    float valueEnd = (float) valueAxis.GetEndValue();
    float step = (float) model.bvuf.GetMajorStep().__ne79eb74d6b68de42c9fb056a();
    Vector2[] points = new Vector2[2];
    AxisContext categoryAxis = model.bvuf;
    SeriesState state = series[0].Config;
    // Only the first series' Config sizes every bar. Example: step 1, two series, GetMinimum 1,
    // GetMaximum 0 gives barWidth = 1 / (2 + 1 - 0) = 1/3.
    float barWidth = (float) (step / (series.Length + state.GetMinimum() - state.GetMaximum() * (series.Length - 1)));
    // With a single series the overlap is forced to zero, so GetMaximum then has no effect on
    // position.
    float overlap = (float) (series.Length > 1 ? barWidth * state.GetMaximum() : 0.0);
    // offset is half the whole cluster width (bar widths minus the overlaps), so that subtracting
    // it centres the cluster on position.
    float offset = (barWidth * series.Length - overlap * (series.Length - 1)) / 2f;
    int seriesIndex = 0;
    foreach (SolverContext current in series)
    {
      // Unless cegp() holds, the first category is centred half a step past the axis start. For
      // example, a start of 0 and a step of 1 gives 0.5.
      double position = categoryStart + (categoryAxis.Definition.cegp() ? 0f : step / 2f);
      // Continuing the 1/3 example: series 0 shifts by -1/3 and series 1 by 0, so with position
      // 0.5 the bars span 0.167 to 0.5 and 0.5 to 0.833.
      double shift = barWidth * seriesIndex - overlap * seriesIndex - offset;
      foreach (ColumnLayout column in current.aood)
      {
        DataPoint3 point = (DataPoint3) column;
        // Unset points get no new Bounds, but position still advances for them, so later points
        // stay in their own category slot.
        if (!point.IsUnset())
        {
          double baseValue = (double) valueStart;
          if (!current.Config.IsInverted())
          {
            AxisContext primaryAxis = model.bvug;
            // The crossing from ceib() is clamped into the primary axis range. For example, a
            // crossing of 50 on a 0 to 20 axis becomes 20 and is then treated as the maximum.
            double crossing = Math.Max(primaryAxis.GetStartValue(), Math.Min(categoryAxis.Definition.ceib(), primaryAxis.GetEndValue()));
            bool atSpecific = crossing > primaryAxis.GetStartValue() && crossing < primaryAxis.GetEndValue() && categoryAxis.Definition.cehz() == AxisBoundKind.Specific;
            bool atMaximum = crossing >= primaryAxis.GetEndValue() || categoryAxis.Definition.cehz() == AxisBoundKind.Maximum;
            // A crossing strictly inside the range is used only for the Specific bound kind. A
            // crossing at the axis end, or the Maximum kind, bases bars at the end; every other
            // case bases them at valueStart.
            baseValue = atSpecific ? crossing : (atMaximum ? primaryAxis.GetEndValue() : (double) valueStart);
          }
          // The bar's far end comes from GetWidth(), clamped to the value axis range so the bar
          // never leaves the plot.
          double barTop = Math.Max(Math.Min(point.GetWidth(), (double) valueEnd), (double) valueStart);
          // On an axis that spans zero, bars grow from zero instead of from a negative start.
          if (baseValue < 0.0 && (double) valueEnd >= 0.0)
            baseValue = 0.0;
          // Example: the axis runs from -10 to 10 and the value is -4. The base goes from -10 to
          // 0, then the swap makes the base -4 and the top 0, so point 0 keeps the larger Y.
          if (barTop < 0.0 && barTop < baseValue)
          {
            double swap = baseValue;
            baseValue = barTop;
            barTop = swap;
          }
          // The two-element array is reused for every point; Vector2 is a struct, so ClipRegion
          // receives copies of the values.
          points[0].X = (float) (position + shift);
          points[0].Y = (float) barTop;
          points[1].X = (float) (position + shift + (double) barWidth);
          points[1].Y = (float) baseValue;
          // A reversed axis mirrors against its end value. For example, with valueEnd 10, Y values
          // 0 and 4 become 10 and 6.
          if (valueAxis.Definition.ceid())
          {
            points[0].Y = valueEnd - points[0].Y;
            points[1].Y = valueEnd - points[1].Y;
          }
          if (model.bvuf.Definition.ceid())
          {
            points[0].X = categoryEnd - points[0].X;
            points[1].X = categoryEnd - points[1].X;
          }
          // Each series supplies its own transform, and vgu rewrites the points in place before
          // they become the bounds.
          Matrix3x2 transform = model.bvui.anzz(current);
          MatrixOps.vgu(in transform, points);
          point.Bounds = new ClipRegion(points[0], points[1]);
        }
        // The category position advances by one per column, whatever step is.
        ++position;
      }
      ++seriesIndex;
    }
  }
}
internal sealed partial class AnnotationPropertyAdapter : EncodingBase
{
  /// <summary>
  /// The owner supplies the dictionary that every getter and setter here works on, through the
  /// attachment made in the constructor.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly IEditable owner;
  /// <summary>
  /// Each descriptor pairs a label from StringTable with an object type, a number, a version and an
  /// optional flag; the boolean ones below take the same shape.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor hiddenEntry = new ValueDescriptor(StringTable.GetLabel(-535543496), ObjectType.Boolean, 370, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor noViewEntry = new ValueDescriptor(StringTable.GetLabel(-535543510), ObjectType.Boolean, 370, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor lockedEntry = new ValueDescriptor(StringTable.GetLabel(-535543460), ObjectType.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor readOnlyEntry = new ValueDescriptor(StringTable.GetLabel(-535543473), ObjectType.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor printableEntry = new ValueDescriptor(StringTable.GetLabel(-535543425), ObjectType.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor noZoomEntry = new ValueDescriptor(StringTable.GetLabel(-535543454), ObjectType.Boolean, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  /// <summary>
  /// These descriptors hold PDF names, written through ColorConverter.aroc from enum values.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor rotationEntry = new ValueDescriptor(StringTable.GetLabel(-535543672), ObjectType.Name, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor highlightEntry = new ValueDescriptor(StringTable.GetLabel(-535543628), ObjectType.Name, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor viewAreaEntry = new ValueDescriptor(StringTable.GetLabel(-535543644), ObjectType.Name, 371, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor bleedAreaEntry = new ValueDescriptor(StringTable.GetLabel(-535543597), ObjectType.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor trimAreaEntry = new ValueDescriptor(StringTable.GetLabel(-535543614), ObjectType.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor artAreaEntry = new ValueDescriptor(StringTable.GetLabel(-535543566), ObjectType.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly ValueDescriptor visibilityEntry = new ValueDescriptor(StringTable.GetLabel(-535543582), ObjectType.Name, 372, PdfVersion.PDF_1_0, PdfRequirement.Optional);
  /// <summary>
  /// These two names are compared with the stored highlight and visibility entries.
  /// </summary>
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly PdfName highlightName = PdfName.buvp(StringTable.GetLabel(-535543787));
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private static readonly PdfName hiddenName = PdfName.buvp(StringTable.GetLabel(-535806119));

  /// <summary>
  /// The owner's dictionary is attached during construction, so the setters work as soon as the
  /// object exists.
  /// </summary>
  internal AnnotationPropertyAdapter(IEditable owner)
  {
    this.owner = owner;
    PdfObjectExtensions.AttachDictionary(this, this.owner.__nb4b082ff8199f92e98f18009());
  }

  internal override IEditable Owner => this.owner;

  internal override ObjectCollectionBase Source => this.owner.__nb4b082ff8199f92e98f18009();

  internal override PdfDictionary2 SourceDictionary() => this.owner.__nb4b082ff8199f92e98f18009();

  public void SetHidden(bool value) => PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.hiddenEntry, BooleanObject.byth(value));

  public void SetNoView(bool value) => PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.noViewEntry, BooleanObject.byth(value));

  public void SetLocked(bool value) => PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.lockedEntry, BooleanObject.byth(value));

  public void SetReadOnly(bool value) => PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.readOnlyEntry, BooleanObject.byth(value));

  public void SetPrintable(bool value) => PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.printableEntry, BooleanObject.byth(value));

  public void SetNoZoom(bool value) => PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.noZoomEntry, BooleanObject.byth(value));

  public void SetRotation(PageModeOnOpen mode)
  {
    // The default enum value is written as null instead of a name, so no rotation name is stored
    // for it.
    PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.rotationEntry, mode != default(PageModeOnOpen) ? ColorConverter.aroc<PageModeOnOpen>(mode) : null);
  }

  public bool GetHighlight()
  {
    // This is true only when a dictionary is attached and the entry is a PdfName equal to
    // highlightName. A missing dictionary, a missing entry or any other object gives false.
    return PdfObjectExtensions.GetAttachedDictionary(this)?.aray(AnnotationPropertyAdapter.highlightEntry) is PdfName name && name.Equals(AnnotationPropertyAdapter.highlightName);
  }

  /// <summary>
  /// false writes null, which matches GetHighlight reading a missing entry as false.
  /// </summary>
  public void SetHighlight(bool value) => PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.highlightEntry, value ? AnnotationPropertyAdapter.highlightName : null);

  public void SetViewArea(gzd area)
  {
    // CropBox is passed as null, and the same rule holds for the three area setters below.
    PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.viewAreaEntry, area != gzd.CropBox ? ColorConverter.aroc<gzd>(area) : null);
  }

  public void SetBleedArea(gzd area)
  {
    PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.bleedAreaEntry, area != gzd.CropBox ? ColorConverter.aroc<gzd>(area) : null);
  }

  public void SetTrimArea(gzd area)
  {
    PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.trimAreaEntry, area != gzd.CropBox ? ColorConverter.aroc<gzd>(area) : null);
  }

  public void SetArtArea(gzd area)
  {
    PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.artAreaEntry, area != gzd.CropBox ? ColorConverter.aroc<gzd>(area) : null);
  }

  public bool IsVisible()
  {
    // Visibility defaults to true, and only an entry equal to hiddenName makes it false.
    return !(PdfObjectExtensions.GetAttachedDictionary(this)?.aray(AnnotationPropertyAdapter.visibilityEntry) is PdfName name && name.Equals(AnnotationPropertyAdapter.hiddenName));
  }

  /// <summary>
  /// true writes null instead of a name, consistent with IsVisible treating a missing entry as
  /// visible.
  /// </summary>
  public void SetVisible(bool value) => PdfObjectExtensions.SetObjectEntry(this, AnnotationPropertyAdapter.visibilityEntry, value ? null : AnnotationPropertyAdapter.hiddenName);

  /// <summary>
  /// Reset detaches the dictionary, after which the getters above see no dictionary.
  /// </summary>
  public void Reset() => PdfObjectExtensions.DetachDictionary(this);

  /// <summary>
  /// A Printer target reads the trim area and any other target reads the view area; ResolveCropArea
  /// pairs art with Printer and bleed otherwise in the same way.
  /// </summary>
  internal gzd ResolveViewArea(OutputTarget target) => target != OutputTarget.Printer ? this.GetViewArea() : this.GetTrimArea();

  internal gzd ResolveCropArea(OutputTarget target) => target != OutputTarget.Printer ? this.GetBleedArea() : this.GetArtArea();
}
/// <summary>
/// Each filter is a kind, a description returned by ToString and a predicate over HTML elements.
/// </summary>
internal sealed class PageFilter : kus
{
  /// <summary>
  /// All and Unfiltered both accept every element and differ only in kind and description.
  /// Unfiltered's description is null, so its ToString returns null.
  /// </summary>
  public static readonly PageFilter All = new PageFilter(yu.sdt, StringTable.GetLabel(-535571457), (Predicate<HtmlElement>) (element => true));
  public static readonly PageFilter Unfiltered = new PageFilter(yu.sdx, (string) null, (Predicate<HtmlElement>) (element => true));
  private readonly Predicate<HtmlElement> predicate;
  private readonly string description;
  private readonly yu kind;

  internal PageFilter(yu kind, string description, Predicate<HtmlElement> predicate)
  {
    this.kind = kind;
    this.description = description;
    this.predicate = predicate;
  }

  [SpecialName]
  public yu Kind() => this.kind;

  /// <summary>
  /// On success match is this filter, and on failure it is null, so the return value simply reports
  /// whether match is set.
  /// </summary>
  public bool TryMatch(HtmlElement element, out kus match)
  {
    match = this.predicate(element) ? (kus) this : (kus) null;
    return match != null;
  }

  public override string ToString() => this.description;

  /// <summary>
  /// The description is the name in lower case, while matching compares daxz() to the name as
  /// given, with ordinal case-insensitive equality. A null name throws at ToLowerInvariant.
  /// </summary>
  public static PageFilter ByName(string name)
  {
    PageFilter.NameMatcher matcher = new PageFilter.NameMatcher();
    matcher.name = name;
    return new PageFilter(yu.sdu, matcher.name.ToLowerInvariant(), new Predicate<HtmlElement>(matcher.MatchesName));
  }

  /// <summary>
  /// The category is lowercased before it is stored, and the description is a label prefix followed
  /// by that lowercased category.
  /// </summary>
  public static PageFilter ByCategory(string category)
  {
    PageFilter.CategoryMatcher matcher = new PageFilter.CategoryMatcher();
    matcher.category = category;
    matcher.category = matcher.category.ToLowerInvariant();
    return new PageFilter(yu.sdv, StringTable.GetLabel(-535607933) + matcher.category, new Predicate<HtmlElement>(matcher.MatchesCategory));
  }

  /// <summary>
  /// Only the description is lowercased here; the stored title keeps its case, and the comparison
  /// ignores case anyway.
  /// </summary>
  public static PageFilter ByTitle(string title)
  {
    PageFilter.TitleMatcher matcher = new PageFilter.TitleMatcher();
    matcher.title = title;
    return new PageFilter(yu.sdw, StringTable.GetLabel(-535671930) + matcher.title.ToLowerInvariant(), new Predicate<HtmlElement>(matcher.MatchesTitle));
  }

  private sealed class TitleMatcher
  {
    public string title;

    public TitleMatcher()
    {
    }

    internal bool MatchesTitle(HtmlElement element)
    {
      return string.Equals(element.dayh(), this.title, StringComparison.OrdinalIgnoreCase);
    }
  }

  private sealed class CategoryMatcher
  {
    public string category;

    public CategoryMatcher()
    {
    }

    /// <summary>
    /// Matches when any entry from dayp() equals the category, ignoring case; an empty sequence
    /// gives false.
    /// </summary>
    internal bool MatchesCategory(HtmlElement element)
    {
      foreach (string candidate in element.dayp())
      {
        if (string.Equals(candidate, this.category, StringComparison.OrdinalIgnoreCase))
          return true;
      }
      return false;
    }
  }

  private sealed class NameMatcher
  {
    public string name;

    public NameMatcher()
    {
    }

    internal bool MatchesName(HtmlElement element)
    {
      return string.Equals(element.daxz(), this.name, StringComparison.OrdinalIgnoreCase);
    }
  }
}
/// <summary>
/// A lookup that maps a glyph through loader to an index into values and applies that record to the
/// item.
/// </summary>
internal sealed class GlyphSubstitutionLookup : ShadingFillBase
{
  private readonly ItemLoader loader;
  private readonly GlyphValueRecord[] values;

  private GlyphSubstitutionLookup(GlyphValueRecord[] values, ItemLoader loader, LookupFlags flags)
    : base(flags)
  {
    this.values = values;
    this.loader = loader;
  }

  public override bool FillPixels(
    SheetDataBase data,
    CellRef cell,
    ItemCollection5 items,
    FourCharTag tag,
    int index,
    int length)
  {
    // Glyph id 0 is never looked up and reports no match.
    ushort glyph = items[index].bnub();
    if ((int) glyph == 0)
      return false;
    // A negative result from Load means the glyph is not covered, and the method returns false
    // without changing items.
    int valueIndex = this.loader.Load(glyph);
    if (valueIndex <= -1)
      return false;
    GlyphValueRecord record = this.values[valueIndex];
    // The chosen record is applied to the item at index through RuleMatcher.aelt, and only this
    // path returns true.
    RuleMatcher.aelt(items, index, record);
    return true;
  }
}
/// <summary>
/// A view that reaches items through a slice of indices, so its length is the index count and not
/// the item count.
/// </summary>
internal readonly struct IndexedView<T> where T : struct
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly ValueSlice<T> items;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly ValueSlice<int> indices;

  public IndexedView(in ValueSlice<T> items, in ValueSlice<int> indices)
  {
    // Guard.rqe receives both slice lengths and a label before either slice is stored.
    Guard.rqe(items.GetLength(), indices.GetLength(), StringTable.GetLabel(-535605488));
    this.items = items;
    this.indices = indices;
  }

  public int Count() => this.indices.GetLength();

  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  public ref T this[int index]
  {
    // The indexer returns a reference, so writing through it changes the underlying item. For
    // example, with indices [2, 0], view[0] is items[2].
    [MethodImpl(MethodImplOptions.AggressiveInlining)] get => ref this.items[this.indices[index]];
  }
}
/// <summary>
/// Maps code points to glyph ids through ranges searched in order. Each range either adds its delta
/// or reads from a shared glyph id array.
/// </summary>
internal sealed class GlyphRangeTable : GlyphMap
{
  private readonly GlyphRangeTable.GlyphRange[] ranges;
  private readonly ushort[] glyphIds;
  private readonly ushort startGlyph;

  public GlyphRangeTable(ushort startGlyph, CharacterTable table, ushort encoding, GlyphRangeTable.GlyphRange[] ranges, ushort[] glyphIds)
    : base(table, encoding, (ushort) 4)
  {
    this.startGlyph = startGlyph;
    this.ranges = ranges;
    this.glyphIds = glyphIds;
  }

  public GlyphRangeTable.GlyphRange[] GetRanges() => this.ranges;

  public ushort[] GetGlyphIds() => this.glyphIds;

  public ushort GetStartGlyph() => this.startGlyph;

  /// <summary>
  /// The ranges are scanned linearly and the first range containing the value wins. A value outside
  /// every range gives glyph 0 and false.
  /// </summary>
  public override bool TryGetGlyph(CodePoint code, out ushort glyph)
  {
    int value = (int) code.bemj();
    for (int index = 0; index < this.GetRanges().Length; ++index)
    {
      ref GlyphRangeTable.GlyphRange range = ref this.GetRanges()[index];
      if ((int) range.GetLast() >= value && (int) range.GetFirst() <= value)
      {
        if ((int) range.GetMode() == 0)
        {
          // With mode 0, the delta is added and the sum is truncated to 16 bits. For example,
          // value 0xFFFF with delta 2 gives glyph 1.
          glyph = (ushort) (value + (int) range.GetDelta());
          return true;
        }
        // Example: with 4 ranges, range index 1, mode 8, first 0x41 and value 0x43, offset = 4 + 2
        // = 6 and position = 6 - 4 + 1 = 3, so the glyph is ids[3].
        long offset = (long) range.GetMode() / 2L + (long) (value - (int) range.GetFirst());
        ushort[] ids = this.GetGlyphIds();
        long position = offset - (long) this.GetRanges().Length + (long) range.GetIndex();
        // A position outside the glyph id array reports no glyph instead of throwing.
        if (position < 0L || position >= (long) ids.Length)
        {
          glyph = (ushort) 0;
          return false;
        }
        glyph = ids[position];
        return true;
      }
    }
    glyph = (ushort) 0;
    return false;
  }

  public override IEnumerable<int> EnumerateCodes()
  {
    // Lists every code from first to last inclusive in each range, so a range from 0x41 to 0x43
    // yields 65, 66 and 67.
    return ((IEnumerable<GlyphRangeTable.GlyphRange>) this.GetRanges()).SelectMany<GlyphRangeTable.GlyphRange, int>((Func<GlyphRangeTable.GlyphRange, IEnumerable<int>>) (range => (IEnumerable<int>) Enumerable.Range((int) range.GetFirst(), (int) range.GetLast() - (int) range.GetFirst() + 1)));
  }

  /// <summary>
  /// Reads a length, a value kept as startGlyph and a doubled range count, then skips three words.
  /// It then reads the last codes, skips one word, and reads the first codes, deltas, modes and
  /// trailing glyph ids.
  /// </summary>
  public static IEnumerable<GlyphRangeTable> ReadFormat(IEnumerable<SegmentRecord> segments, ByteReader reader)
  {
    ushort tableLength = reader.ReadUInt16();
    ushort startGlyph = reader.ReadUInt16();
    ushort doubledCount = reader.ReadUInt16();
    reader.ReadUInt16();
    reader.ReadUInt16();
    reader.ReadUInt16();
    // The stored count is doubled, so halving it gives the number of ranges; every per-range array
    // below has that length.
    int rangeCount = doubledCount / 2;
    PooledBuffer<ushort> lastBuffer = new PooledBuffer<ushort>(rangeCount);
    try
    {
      Span<ushort> lastCodes = lastBuffer.GetSpan();
      reader.ReadUInt16Array(lastCodes);
      reader.ReadUInt16();
      PooledBuffer<ushort> firstBuffer = new PooledBuffer<ushort>(rangeCount);
      try
      {
        Span<ushort> firstCodes = firstBuffer.GetSpan();
        reader.ReadUInt16Array(firstCodes);
        PooledBuffer<short> deltaBuffer = new PooledBuffer<short>(rangeCount);
        try
        {
          Span<short> deltas = deltaBuffer.GetSpan();
          reader.ReadInt16Array(deltas);
          PooledBuffer<ushort> modeBuffer = new PooledBuffer<ushort>(rangeCount);
          try
          {
            Span<ushort> modes = modeBuffer.GetSpan();
            reader.ReadUInt16Array(modes);
            // The table is treated as a 16-byte fixed part plus four 2-byte entries per range. For
            // example, a length of 64 with 4 ranges leaves 16 bytes, or 8 glyph ids; a negative
            // remainder is clamped to 0.
            int headerLength = 16 + rangeCount * 8;
            int glyphCount = Math.Max(0, (tableLength - headerLength) / 2);
            ushort[] glyphIds = reader.ReadUInt16Array(glyphCount);
            // ParseRanges copies the span values into new structs, so the pooled buffers can be
            // disposed afterwards in the finally blocks.
            GlyphRangeTable.GlyphRange[] ranges = GlyphRangeTable.GlyphRange.ParseRanges(lastCodes, firstCodes, deltas, modes);
            List<GlyphRangeTable> tables = new List<GlyphRangeTable>();
            // Every segment record gets its own table, built from its bjvv() and bjvw() values,
            // while all the tables share the same ranges and glyphIds arrays.
            foreach (SegmentRecord segment in segments)
              tables.Add(new GlyphRangeTable(startGlyph, segment.bjvv(), segment.bjvw(), ranges, glyphIds));
            return tables;
          }
          finally
          {
            modeBuffer.Dispose();
          }
        }
        finally
        {
          deltaBuffer.Dispose();
        }
      }
      finally
      {
        firstBuffer.Dispose();
      }
    }
    finally
    {
      lastBuffer.Dispose();
    }
  }

  internal readonly struct GlyphRange
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort index;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly short delta;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort last;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort mode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort first;

    public GlyphRange(ushort index, ushort last, ushort first, short delta, ushort mode)
    {
      this.index = index;
      this.last = last;
      this.first = first;
      this.delta = delta;
      this.mode = mode;
    }

    public ushort GetIndex() => this.index;

    public short GetDelta() => this.delta;

    public ushort GetLast() => this.last;

    public ushort GetMode() => this.mode;

    public ushort GetFirst() => this.first;

    /// <summary>
    /// Each range records its own position as index, which TryGetGlyph uses to find glyph ids. The
    /// length comes from lastCodes, and the other spans are indexed with that length.
    /// </summary>
    public static GlyphRangeTable.GlyphRange[] ParseRanges(
      ReadOnlySpan<ushort> lastCodes,
      ReadOnlySpan<ushort> firstCodes,
      ReadOnlySpan<short> deltas,
      ReadOnlySpan<ushort> modes)
    {
      int length = lastCodes.Length;
      GlyphRangeTable.GlyphRange[] result = new GlyphRangeTable.GlyphRange[length];
      for (ushort index = 0; (int) index < length; ++index)
      {
        ushort first = firstCodes[(int) index];
        ushort last = lastCodes[(int) index];
        short delta = deltas[(int) index];
        ushort mode = modes[(int) index];
        result[(int) index] = new GlyphRangeTable.GlyphRange(index, last, first, delta, mode);
      }
      return result;
    }
  }
}
