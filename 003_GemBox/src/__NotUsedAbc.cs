/// <summary>
/// Holds several internal helpers that share no state: a value base type with a shared null
/// instance and methods that turn indirect or child values into direct or parent values; a tracker
/// built from an element collection; a stroke-width accessor over cached graphics state; a stream
/// channel that writes blocks without a codec; an anchor provider with a computed fallback; and a
/// renderer that draws a small sample symbol followed by a text label. The renderer must run
/// LayoutElements before Render, because Render reads the sizes and label shape that layout stores
/// on the model.
/// </summary>
internal abstract class Value2
{
    public abstract PdfObjectType GetUnderlying();

    internal abstract bool IsScalar();

    internal abstract bool IsEmpty();

    public abstract override string ToString();

    /// <summary>
    /// The private protected constructor lets only derived classes in this assembly subclass the
    /// type.
    /// </summary>
    private protected Value2()
    {
    }

    /// <summary>
    /// Every caller gets the same instance, so a null value can be recognised by reference, as
    /// NullValue.Equals does.
    /// </summary>
    public static Value2 GetNull()
    {
        return NullValue.Instance;
    }

    internal virtual bool IsNullValue()
    {
        return false;
    }

    /// <summary>
    /// ToDirect casts any value that reports false here to PdfIndirectObject, so an override that
    /// returns false on another type makes that cast throw.
    /// </summary>
    internal virtual bool IsDirect()
    {
        return true;
    }

    internal virtual bool IsReferenceTarget()
    {
        return false;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal virtual string DebuggerDisplayValue => ToString();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string DebuggerDisplayType => EnumNames.GetTypeName(GetType());

    internal Value2 ToDirect()
    {
        if (!IsDirect())
        {
            return ((PdfIndirectObject)this).ResolveContent();
        }

        return this;
    }

    /// <summary>
    /// Scalars and reference targets return themselves. Any other value is cast to ICollectionItem,
    /// which throws if it does not implement it. Its parent is returned when the parent is a
    /// reference target, and the value itself otherwise, including when it has no parent.
    /// </summary>
    internal Value2 ResolveReference()
    {
        if (IsScalar() || IsReferenceTarget())
        {
            return this;
        }

        ICollectionItem parent = ((ICollectionItem)this).ParentObject;
        if (parent != null && parent.IsReferenceTarget())
        {
            return parent;
        }

        return this;
    }

    /// <summary>
    /// Non-scalar values are resolved through ICollectionItem with circular references disallowed,
    /// and scalars are returned as they are.
    /// </summary>
    internal Value2 ResolveLazy()
    {
        if (!IsScalar())
        {
            return ((ICollectionItem)this).ResolveValue(shouldAllowCircularReference: false);
        }

        return this;
    }

    private sealed class NullValue : ValueNodeBase
    {
        private NullValue()
        {
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static readonly Value2.NullValue Instance = new Value2.NullValue();

        [System.Runtime.CompilerServices.SpecialName]
        public override PdfObjectType GetUnderlying()
        {
            return PdfObjectType.Null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override bool IsNullValue()
        {
            return true;
        }

        /// <summary>
        /// Equality is reference equality to the shared instance, which keeps the constant hash
        /// code consistent.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj == Value2.GetNull();
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return StringTable.GetLabel(-535649525);
        }
    }
}
internal sealed class KeyTracker
{
    private System.Collections.Generic.ICollection<Element2> items;

    /// <summary>
    /// Sized once by the constructor and starts as all zeros. Callers change entries through the
    /// returned array, and it is never replaced.
    /// </summary>
    private readonly int[] counts;

    private bool loaded;

    private readonly bool hasSentinel;

    private System.Collections.Generic.ICollection<string> names;

    public System.Collections.Generic.ICollection<Element2> GetItems()
    {
        return items;
    }

    public void SetItems(System.Collections.Generic.ICollection<Element2> value)
    {
        items = value;
    }

    public int[] GetCounts()
    {
        return counts;
    }

    public bool IsLoaded()
    {
        return loaded;
    }

    public void SetLoaded(bool value)
    {
        loaded = value;
    }

    public bool HasSentinel()
    {
        return hasSentinel;
    }

    public System.Collections.Generic.ICollection<string> GetNames()
    {
        return names;
    }

    public void SetNames(System.Collections.Generic.ICollection<string> value)
    {
        names = value;
    }

    public KeyTracker(System.Collections.Generic.ICollection<Element2> source, int count)
    {
        SetItems(source);
        counts = new int[count];
        // This flag is true when any element is the shared factory element, compared with ==.
        hasSentinel = System.Linq.Enumerable.Any(source, (Element2 item) => item == GroupPartitioner.sharedFactory);
        SetLoaded(value: false);
        // A HashSet keeps each constant value once, so two ConstantValue elements with the same
        // value add one name. The source is enumerated by Any above and again by this loop.
        SetNames(new System.Collections.Generic.HashSet<string>());
        foreach (Element2 element in source)
        {
            if (element is ConstantValue constant)
            {
                GetNames().Add(constant.GetValue());
            }
        }
    }
}
internal sealed class ValueConverter2 : IGeometryStore
{
    [System.Runtime.CompilerServices.SpecialName]
    public ValueDescriptor GetRoot()
    {
        return ClipShape.DefaultDescriptor;
    }

    public void Draw(IColorProperty target, ClipShape shape)
    {
        EntryApplier.Apply(target, shape.GetEntry().GetValueOrDefault(), true);
    }

    /// <summary>
    /// The stroke width is read from the cache and returned as a NumericLiteral. SetNode does the
    /// reverse and throws InvalidCastException for any other value type.
    /// </summary>
    public Value2 GetNode(GraphicsStateCache cache)
    {
        return NumericLiteral.Create(cache.GetStroke().GetWidth());
    }

    public void SetNode(GraphicsStateCache cache, Value2 value)
    {
        cache.GetStroke().SetWidth(((NumericLiteral)value).GetDouble());
    }

    /// <summary>
    /// Both values must be NumericLiteral. GetDepth hashes through the same DoubleComparer, so
    /// values this method calls equal also give the same depth.
    /// </summary>
    public bool AreEqual(Value2 x, Value2 y)
    {
        return Comparers.DoubleComparer.Equals(((NumericLiteral)x).GetDouble(), ((NumericLiteral)y).GetDouble());
    }

    public int GetDepth(Value2 value)
    {
        return Comparers.DoubleComparer.GetHashCode(((NumericLiteral)value).GetDouble());
    }
}
internal sealed class StreamWrapper2 : StreamChannel
{
    [System.Runtime.CompilerServices.SpecialName]
    public override Codec CreateCodec()
    {
        return Codec.None;
    }

    /// <summary>
    /// Skip does nothing, and Release has no resources of its own to free.
    /// </summary>
    public override void Skip(int count)
    {
    }

    public override void WriteBlock(System.Span<byte> buffer, int length)
    {
        // The buffer span goes straight to the underlying stream, matching the Codec.None and
        // CompressionMode2.None used by this channel.
        StreamHelper.Write(GetStream(), buffer);
    }

    protected override void Release(bool disposing)
    {
    }

    public StreamWrapper2(System.IO.Stream stream, MemoryAllocator allocator, int capacity, int blockSize)
        : base(stream, allocator, capacity, blockSize, CompressionMode2.None)
    {
    }
}
internal sealed class FallbackProvider : ItemProviderBase
{
    private readonly System.Collections.Generic.IDictionary<int, Anchor> overrides;

    private readonly Anchor defaultAnchor;

    private readonly ItemSource source;

    public override Anchor GetItem(int index)
    {
        // Indexes with an override return it unchanged. Otherwise a new Anchor keeps the default
        // scale and pairs half the source item with the default origin's Y. For example, a source
        // item of 7 gives 3.5.
        if (!overrides.TryGetValue(index, out var value))
        {
            return new Anchor(defaultAnchor.Scale(), new ColorValue((double)source.GetItem(index) / 2.0, defaultAnchor.Origin().GetY()));
        }

        return value;
    }

    public FallbackProvider(System.Collections.Generic.IDictionary<int, Anchor> overrides, Anchor defaultAnchor, ItemSource source)
    {
        this.overrides = overrides;
        this.defaultAnchor = defaultAnchor;
        this.source = source;
    }
}
internal sealed class ChartRenderer : ElementRendererBase
{
    internal override void LayoutElements()
    {
        ChartRenderer.RenderContext context = new ChartRenderer.RenderContext();
        context.state = (AxisScale)ResolveHost().GetModel();
        double fontSize = context.state.Settings.Font.GetSize();
        // For example, with a 10-point font a line chart, or a scatter chart with an outline,
        // gives a 21 by 5.5 symbol, and other charts give 5.5 by 5.5.
        double widthFactor = ((context.state.Owner.Chart.GetChartType() == ChartType2.Line || (context.state.Owner.Chart.GetChartType() == ChartType2.Scatter && !context.state.Owner.Outline.IsNone())) ? 2.1 : 0.55);
        context.state.MajorLine.SetWidth(widthFactor * fontSize);
        context.state.MajorLine.SetHeight(0.55 * fontSize);
        // Line is reset and then set to the symbol size, so no value from an earlier layout is
        // left in it.
        context.state.Line = default(ImageSize);
        context.state.Line.SetWidth(context.state.MajorLine.GetWidth());
        context.state.Line.SetHeight(context.state.MajorLine.GetHeight());
        context.state.SetWidth(context.state.MajorLine.GetWidth());
        context.state.SetHeight(context.state.MajorLine.GetHeight());
        // Without a name the entry is only the symbol, and no label shape is laid out, so Render
        // skips the label.
        if (string.IsNullOrEmpty(context.state.Name))
        {
            return;
        }

        // The label begins after the symbol plus a gap of 0.2 times the font size, for example 21
        // + 2 = 23, and that width is taken from the available area.
        double labelOffset = context.state.MajorLine.GetWidth() + 0.2 * fontSize;
        ImageSize available = ResolveHost().GetLayoutArea().GetSize();
        available.SetWidth(available.GetWidth() - labelOffset);
        // The SetLabelAlignment callback left-aligns the text and applies the entry's font before
        // the text is laid out.
        context.state.SetLabelShape(base.LayoutText(context.state.Name, available, context.SetLabelAlignment, out var labelSize));
        context.state.LabelSize = labelSize;
        if (context.state.Owner.Chart.GetChartType() == ChartType2.Line)
        {
            context.state.Line.SetWidth(context.state.Owner.Marker.Size);
            // The symbol is widened to at least three times the marker size. A 9-point marker
            // turns a 21-wide symbol into 27.
            context.state.MajorLine.SetWidth(System.Math.Max(3.0 * context.state.Line.GetWidth(), context.state.MajorLine.GetWidth()));
        }

        // Symbol heights are capped at the label height so the symbol never stands taller than its
        // text.
        context.state.MajorLine.SetHeight(System.Math.Min(context.state.MajorLine.GetHeight(), context.state.LabelSize.GetHeight()));
        context.state.Line.SetHeight(System.Math.Min(context.state.Line.GetHeight(), context.state.LabelSize.GetHeight()));
        context.state.SetWidth(context.state.LabelSize.GetWidth() + labelOffset);
        context.state.SetHeight(context.state.LabelSize.GetHeight());
    }

    internal override void Render(DrawingContext2 context)
    {
        AxisScale scale = (AxisScale)ResolveHost().GetModel();
        // The symbol is centred vertically on the label's first line when there is one, and on the
        // entry's full height otherwise.
        double rowHeight = ((scale.GetLabelShape() != null) ? ((BlockState)scale.GetLabelShape().GetState()).First().Metrics.LineHeight : scale.GetHeight());
        // Line charts, and entries with default format and no fill, draw a horizontal line.
        // Scatter charts draw an optional line plus a marker. All others draw a filled rectangle.
        if (scale.Owner.Chart.GetChartType() == ChartType2.Line || (scale.Format.IsDefault() && scale.Fill.IsNone()))
        {
            System.Numerics.Vector2 start = PointFactory.Create(scale.GetX(), scale.GetY() + rowHeight / 2.0), end = PointFactory.Create(scale.GetX() + scale.MajorLine.GetWidth(), scale.GetY() + rowHeight / 2.0);
            context.DrawLine(scale.Owner.Outline, start, end);
        }
        else if (scale.Owner.Chart.GetChartType() == ChartType2.Scatter)
        {
            if (!scale.Owner.Outline.IsNone())
            {
                System.Numerics.Vector2 lineStart = PointFactory.Create(scale.GetX(), scale.GetY() + rowHeight / 2.0), lineEnd = PointFactory.Create(scale.GetX() + scale.MajorLine.GetWidth(), scale.GetY() + rowHeight / 2.0);
                context.DrawLine(scale.Owner.Outline, lineStart, lineEnd);
            }

            System.Numerics.Vector2 pos = PointFactory.Create(scale.GetX() + scale.MajorLine.GetWidth() / 2.0, scale.GetY() + rowHeight / 2.0);
            MarkerStyle marker = scale.Owner.Marker;
            double originalSize = marker.Size;
            double fontSize = scale.Settings.Font.GetSize();
            // The shared marker is shrunk to at most (int)(0.6 × font size), which is 6 for a
            // 10-point font, then restored so the series marker keeps its size.
            marker.Size = System.Math.Min(marker.Size, (int)(fontSize * 3.0 / 5.0));
            MarkerRenderer.DrawMarker(context, pos, marker);
            marker.Size = originalSize;
        }
        else
        {
            ClipRegion region = new ClipRegion(scale.GetX(), scale.GetY(), scale.MajorLine.GetWidth(), scale.MajorLine.GetHeight());
            // The rectangle is centred on the row: a row height of 12 and a symbol height of 5.5
            // move it down by 3.25.
            region.SetY(region.GetY() + (rowHeight - scale.MajorLine.GetHeight()) / 2.0);
            context.DrawRectangle(scale.Format, scale.Fill, region);
        }

        if (scale.Owner.Chart.GetChartType() == ChartType2.Line)
        {
            System.Numerics.Vector2 center = PointFactory.Create(scale.GetX() + scale.MajorLine.GetWidth() / 2.0, scale.GetY() + rowHeight / 2.0);
            double savedSize = scale.Owner.Marker.Size;
            // Line charts draw the series marker at a fixed size of 7 over the middle of the line,
            // then restore the marker's original size.
            scale.Owner.Marker.Size = 7.0;
            MarkerRenderer.DrawMarker(context, center, scale.Owner.Marker);
            scale.Owner.Marker.Size = savedSize;
        }

        if (scale.GetLabelShape() != null)
        {
            double labelFontSize = scale.Settings.Font.GetSize();
            // This uses the same symbol width plus 0.2-font gap that layout used to place the
            // label.
            double labelX = scale.GetX() + scale.MajorLine.GetWidth() + 0.2 * labelFontSize;
            ElementBase.DrawShapes(context, new Shape[1] { scale.GetLabelShape() }, labelX, scale.GetY(), ResolveHost().GetOptions(), StyleCache, null, null);
        }
    }

    internal ChartRenderer(ChartContext2 context)
        : base(context)
    {
    }

    /// <summary>
    /// Carries the model into the alignment callback passed to LayoutText, so the callback can read
    /// the entry's font.
    /// </summary>
    private sealed class RenderContext
    {
        public AxisScale state;

        internal void SetLabelAlignment(CellFormat format)
        {
            format.SetHorizontalAlignment(TextAlignment.Left);
            format.SetFont(state.Settings.Font);
        }
    }
}
