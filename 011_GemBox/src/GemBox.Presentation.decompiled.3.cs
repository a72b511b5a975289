/*
 * The code covers several separate pieces. A layout slide view records the parts its layout
 * depends on and then writes one element whose attributes and child content come from the layout
 * slide. A generic image rotation step can copy pixels from a source buffer to a target buffer in
 * parallel, by rows, tile ranges or columns, with the last two checking a mask for each pixel.
 * Small constructors set up pixel readers and a channel scaler. A properties part copies non-empty
 * option strings into the document's built-in properties.
 */
using System;
using System.Runtime.CompilerServices;
using GemBox.Presentation;

internal sealed class LayoutSlideView : fc
{
  /// <summary>
  /// The base constructor gets the part registered for this layout slide from the exporter's layout
  /// map, so that entry must exist before construction.
  /// </summary>
  public LayoutSlideView(PresentationExporter exporter, LayoutSlide layoutSlide)
    : base(exporter, exporter.GetLayoutParts()[layoutSlide], layoutSlide)
  {
    this.zmq(layoutSlide);
  }

  private LayoutSlide GetLayoutSlide() => (LayoutSlide) (object) this.zmp();

  public override object GetLayoutObject() => this.GetLayoutSlide();

  public static NodeItem CreateLayoutPart(SourceNode sourceNode)
  {
    // Hands the children collection the sixth preset style's two values and fixed flags, and
    // returns the item that call gives back.
    return sourceNode.GetChildren().anfb(PresetStyleCatalog.PresetStyle6.blpc(), PresetStyleCatalog.PresetStyle6.blow(), true, true, false);
  }

  protected override void __n4566adbcecd4dc6d93a4fb75(XmlWriter2 writer)
  {
    // A second relationship entry is added only when the layout slide holds a `ccxt` value;
    // otherwise only the master relationship is recorded.
    if (this.GetLayoutSlide().ccxt != null)
      this.bqly().GetEntries().arzj(PresetStyleCatalog.PresetStyle2.blou(), this.aten().awkx((ElementGroup2) this.GetLayoutSlide().ccxt.nbt()));
    this.WriteLayout(writer);
  }

  private void WriteLayout(XmlWriter2 writer)
  {
    // The master part is looked up by the slide's `ParentTemplate`, so the master's part has to be
    // registered before any of its layouts are written.
    this.bqly().GetEntries().arzj(PresetStyleCatalog.PresetStyle5.blou(), this.aten().GetMasterParts()[this.GetLayoutSlide().ParentTemplate]);
    // The element stays open for the whole using block, and disposing the scope closes it after
    // every child below has been written.
    using (XmlWriter2.WriteScope scope = writer.rkg(PresetStyleCatalog.PresetStyle3.blpa(), StringTable.bvwc(-1060871265), StringTable.bvwc(-1060680484)))
    {
      writer.rkn(StringTable.bvwc(-1060724552), StringTable.bvwc(-1060855845));
      writer.rkn(StringTable.bvwc(-1060729986), StringTable.bvwc(-1060680867));
      writer.rkj<SlideLayoutType>(StringTable.bvwc(-1060680897), this.GetLayoutSlide().LayoutType);
      // This attribute is always written with the value 1, whatever the slide's state.
      writer.rkj<int>(StringTable.bvwc(-1060871185), 1);
      // Each of these two flags is written only when false, as 0. When the flag is true the
      // attribute is left out.
      if (!this.GetLayoutSlide().ShowMasterShapes)
        writer.rkj<int>(StringTable.bvwc(-1060872169), 0);
      if (!this.GetLayoutSlide().cdta())
        writer.rkj<int>(StringTable.bvwc(-1061145316), 0);
      this.zmt(writer);
      ShapeXmlWriter.WriteColorPalette(writer, this.GetLayoutSlide().cdsy(), StringTable.bvwc(-1060680484));
      this.lbo(writer);
      this.lbp(writer);
      // `zmm` is written twice, under two names, around the `bjy.zpc` content. Both writes are
      // skipped together when it is null.
      if (this.zmm != null)
        this.vts(writer, this.zmm, StringTable.bvwc(-1060862826));
      bjy.zpc(writer, this.GetLayoutSlide());
      if (this.zmm != null)
        this.vts(writer, this.zmm, StringTable.bvwc(-1060935485));
    }
  }
}

internal sealed partial class ImageRotation<T0> : awu<T0> where T0 : unmanaged, IPixel<T0>
{
  public ImageRotation(RenderContext2 context, ejd settings, Canvas3<T0> canvas, BoxRect bounds)
    : base(context, settings, canvas, bounds)
  {
    // The angle is read from the settings once, when the step is built, and later settings changes
    // do not affect it.
    this.rotationAngle = settings.ater();
  }

  protected override void __ndb73e96df0c726952261adaf(ImageSource2<T0> source, ImageSource2<T0> target)
  {
    // When `aexs` reports true the base handling is skipped for this pair of images.
    if (this.aexs(source, target, ImageRotation<T0>.cfjm))
      return;
    base.__ndb73e96df0c726952261adaf(source, target);
  }

  protected override void ApplyRotation(Canvas3<T0> canvas)
  {
    hfw transform = canvas.__nfc63896b4d76f9de7a754e00().svs();
    if (transform == null)
      return;
    // Angles that reduce to about zero are treated as no rotation, so 720 normalizes to 0 and
    // returns early, while -90 becomes 270 and goes on.
    if (MathF.Abs(ImageRotation<T0>.NormalizeAngle(this.rotationAngle)) < NumericLimits.Tolerance)
      return;
    transform.bmhc(CodeBase.nqm());
    base.ApplyRotation(canvas);
  }

  private static float NormalizeAngle(float angle)
  {
    // In C# `%` keeps the dividend's sign. For -450, the remainder is -90, and adding 360 gives
    // 270, which puts the result in [0, 360).
    float num = angle % 360f;
    while (num < 0f)
      num += 360f;
    return num;
  }

  private void RotateRows(ImageSource2<T0> source, ImageSource2<T0> target, RenderContext2 context)
  {
    // Each row index is handed to the copier, and the copier runs on the context's parallel loop.
    RowRotationCopier copier = new RowRotationCopier(source.bzgr(), source.bzgt(), source.cfrv, target.cfrv);
    ParallelLoops.For<RowRotationCopier>(context, source.bzgx(), in copier);
  }

  private void RotateTiles(ImageSource2<T0> source, ImageSource2<T0> target, RenderContext2 context)
  {
    TileRotationCopier copier = new TileRotationCopier(target.bzgx(), source.bzgr(), source.bzgt(), source.cfrv, target.cfrv);
    ParallelLoops.ForRanges<TileRotationCopier>(context, source.bzgx(), in copier);
  }

  private void RotateColumns(ImageSource2<T0> source, ImageSource2<T0> target, RenderContext2 context)
  {
    // The target's `bzgx` value serves as the mask, so only target positions inside it are
    // written.
    ColumnRotationCopier copier = new ColumnRotationCopier(target.bzgx(), source.bzgr(), source.bzgt(), source.cfrv, target.cfrv);
    ParallelLoops.For<ColumnRotationCopier>(context, source.bzgx(), in copier);
  }

  private readonly partial struct RowRotationCopier : IStrokeSetter
  {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public RowRotationCopier(int rowLength, int columnCount, ImageBuffer<T0> sourceData, ImageBuffer<T0> targetData)
    {
      this.rowLength = rowLength;
      this.columnCount = columnCount;
      this.sourceData = sourceData;
      this.targetData = targetData;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetWidth(int row)
    {
      Span<T0> span1 = this.sourceData.nyb(row);
      // Source row `row` lands in target row `columnCount - row - 1` with its pixels reversed.
      // With columnCount 4 and rowLength 3, row 0 goes to row 3, and pixel 0 goes to slot 2.
      Span<T0> span2 = this.targetData.nyb(this.columnCount - row - 1);
      for (int index = 0; index < this.rowLength; ++index)
        span2[this.rowLength - index - 1] = span1[index];
    }
  }

  private readonly partial struct TileRotationCopier : IRangeAction
  {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public TileRotationCopier(
      BoxRect sourceMask,
      int rowCount,
      int columnCount,
      ImageBuffer<T0> sourceData,
      ImageBuffer<T0> targetData)
    {
      this.sourceMask = sourceMask;
      this.rowCount = rowCount;
      this.columnCount = columnCount;
      this.sourceData = sourceData;
      this.targetData = targetData;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void CopyMasked(in IndexRange range)
    {
      for (int index1 = range.qsx(); index1 < range.qsy(); ++index1)
      {
        Span<T0> span = this.sourceData.nyb(index1);
        for (int index2 = 0; index2 < this.rowCount; ++index2)
        {
          // The two subtractions cancel, so `x` always equals `index1`. A source row therefore
          // becomes target column `index1`, with its pixels running upward.
          int index3 = this.columnCount - index1 - 1;
          int x = this.columnCount - index3 - 1;
          // The vertical flip maps pixel 0 to the last target row. With rowCount 5, pixel 0 lands
          // at y 4.
          int y = this.rowCount - index2 - 1;
          BoxRect mask = this.sourceMask;
          if (mask.arjj(x, y))
            this.targetData[x, y] = span[index2];
        }
      }
    }

    void IRangeAction.__n6d2b920ff2fed3779c7ad640(in IndexRange range) => this.CopyMasked(in range);
  }

  private readonly partial struct ColumnRotationCopier : IStrokeSetter
  {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ColumnRotationCopier(
      BoxRect sourceMask,
      int rowCount,
      int columnCount,
      ImageBuffer<T0> sourceData,
      ImageBuffer<T0> targetData)
    {
      this.sourceMask = sourceMask;
      this.rowCount = rowCount;
      this.columnCount = columnCount;
      this.sourceData = sourceData;
      this.targetData = targetData;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetWidth(int row)
    {
      Span<T0> span = this.sourceData.nyb(row);
      // Source row `row` becomes target column `columnCount - row - 1`, and pixel y stays at
      // height y. Positions outside the mask are left untouched.
      int x = this.columnCount - row - 1;
      for (int y = 0; y < this.rowCount; ++y)
      {
        BoxRect mask = this.sourceMask;
        if (mask.arjj(x, y))
          this.targetData[x, y] = span[y];
      }
    }
  }
}

internal sealed partial class FilledShape<T0> : ElementReader<T0> where T0 : unmanaged, IPixel<T0>
{
  /// <summary>
  /// The constructor only stores its arguments. The alpha mode may be null.
  /// </summary>
  public FilledShape(RenderContext2 context, MemoryPool pool, AlphaMode2? alphaMode, bool enabled)
  {
    this.renderContext = context;
    this.fillEnabled = enabled;
    this.fillSource = pool;
    this.fillOpacity = alphaMode;
  }
}

internal sealed partial class ChannelMask<T0> : ChannelScalerBase<T0> where T0 : unmanaged, IPixel<T0>
{
  public ChannelMask(ChannelDepths depths)
  {
    this.redBits = depths.avtm;
    this.greenBits = depths.avtn;
    this.blueBits = depths.avto;
    // Each maximum is the largest value that fits in the channel's bit count, so 5 bits give 31
    // and 8 bits give 255.
    this.redMax = (1 << this.redBits) - 1f;
    this.greenMax = (1 << this.greenBits) - 1f;
    this.blueMax = (1 << this.blueBits) - 1f;
  }
}

internal sealed partial class DocumentPropertiesPart : evi
{
  public DocumentPropertiesPart(PresentationWriter writer, NodeItem node)
    : base(node)
  {
    this.propertiesOwner = writer;
  }

  /// <summary>
  /// The document's built-in dictionary is returned as is, so callers work on the same object the
  /// document holds.
  /// </summary>
  public override object GetBuiltInProperties() => this.propertiesOwner.GetDocument().DocumentProperties.BuiltIn;

  protected override ResourceLoader __ne031907c2ee4b1bbba445dc8() => this.propertiesOwner;

  protected override void __n2c1cfe272c038daed2f6bece(OptionSet options)
  {
    Guard2.NotNull(options, StringTable.bvwc(-1061145267));
    BuiltInDocumentPropertiesDictionary propertiesDictionary = this.propertiesOwner.GetDocument().DocumentProperties.BuiltIn;
    // Only non-empty option strings overwrite a property. A null or empty option leaves the
    // document's current value in place.
    if (!string.IsNullOrEmpty(options.GetText2()))
      propertiesDictionary[BuiltInDocumentProperty.Manager] = options.GetText2();
    if (!string.IsNullOrEmpty(options.GetText3()))
      propertiesDictionary[BuiltInDocumentProperty.Company] = options.GetText3();
    if (!string.IsNullOrEmpty(options.GetText5()))
      propertiesDictionary[BuiltInDocumentProperty.HyperlinkBase] = options.GetText5();
    // The final option follows the same rule, written as an early return.
    if (string.IsNullOrEmpty(options.GetText6()))
      return;
    propertiesDictionary[BuiltInDocumentProperty.Application] = options.GetText6();
  }
}

/// <summary>
/// The type declares no members of its own, and its constructor has an empty body.
/// </summary>
internal sealed class DefaultPart<T0> : ElementReader<T0> where T0 : unmanaged, IPixel<T0>
{
  public DefaultPart()
  {
  }
}
