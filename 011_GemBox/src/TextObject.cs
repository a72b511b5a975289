/*
 * TextObject is a shape element that holds a text operand, stored as either a string or an array,
 * together with its own text matrix. Width and glyph bounds come from a LayoutCache, which
 * rebuilds its result only when the resolved text state, either transform, or the content value
 * changes. Glyph spans are built on first use and synchronized on later calls, and GetContent
 * flushes them before returning the content. SplitLines breaks array content at wide numeric gaps
 * into new sibling text objects and then removes this one, while CloneFor copies the content and
 * text matrix into a new owner.
 */
using System;
using System.Linq;

internal sealed class TextObject : ShapeElement
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal TextContent Content;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal AffineTransform2 TextMatrix;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private GlyphCollection spans = null;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private LayoutCache layoutCache = null;
    internal TextObject(
        ContentElementCollection a, ColorSpace3 b,
        TextContent c
    ) : base(a, b)
    {
        Content = c;
    }
    /// <summary>
    /// A value whose kind is String becomes a string-based TextContent; any other value is cast to
    /// PdfArray, and that cast throws InvalidCastException if the value is not an array.
    /// </summary>
    internal TextObject(
        ContentElementCollection a
        , ColorSpace3 b
        , PdfValue c
    ) : this(a, b, c.GetKind() == ValueKind.String ? new TextContent((PdfString)c) : new TextContent((PdfArray)c))
    { }
    [System.Runtime.CompilerServices.SpecialName]
    public override PageElementKind Kind()
    {
        return PageElementKind.Text;
    }
    private LayoutCache GetLayoutCache()
    {
        LayoutCache cache = layoutCache;
        if (cache == null)
        {
            layoutCache = cache = new LayoutCache();
        }
        return cache;
    }
    internal double GetWidth()
    {
        // The advance is read from the cached layout, so repeated calls with unchanged inputs do
        // no new measuring.
        return GetLayoutCache().GetOrBuildLayout(this).GetAdvance();
    }
    /// <summary>
    /// Text is always set. Fill modes add Fill, stroke modes add Stroke, and the two combined modes
    /// add both, each with or without clip; for example StrokeClip gives Text, Stroke and Device.
    /// </summary>
    private ColorUsage GetColorUsage(PaintMode a)
    {
        ColorUsage result = ColorUsage.Text;
        switch (a)
        {
            case PaintMode.Fill:
            case PaintMode.FillClip:
                result |= ColorUsage.Fill;
                break;
            case PaintMode.FillStroke:
            case PaintMode.FillStrokeClip:
                result |= ColorUsage.Fill | ColorUsage.Stroke;
                break;
            case PaintMode.Stroke:
            case PaintMode.StrokeClip:
                result |= ColorUsage.Stroke;
                break;
        }
        // Device is added only when a fill or stroke bit was set; any other paint mode returns
        // Text alone.
        if (result != ColorUsage.Text)
        {
            result |= ColorUsage.Device;
        }
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override ColorUsage GetRenderer()
    {
        return GetColorUsage(Properties.bdal().aijf());
    }
    public ContentObjectList CreateCursor()
    {
        return new ContentObjectList(this);
    }
    public TextContent GetContent()
    {
        spans?.FlushContent();
        return Content;
    }
    public void SetContent(TextContent a)
    {
        // Rejects content for which bhui returns true; the exception message comes from the string
        // table.
        if (a.bhui())
        {
            throw new ArgumentException(StringTable.bvwc(-1061097276));
        }
        this.bueh<TextContent>(ref Content, a);
    }
    public AffineTransform2 GetTransform2()
    {
        return TextMatrix;
    }
    public void SetTransform2(AffineTransform2 a)
    {
        this.bueh<AffineTransform2>(ref TextMatrix, a);
    }
    internal GlyphCollection GetSpans()
    {
        // The first call builds the collection from this object; later calls resynchronize the
        // existing one instead of building a new one.
        if (spans == null)
        {
            spans = new GlyphCollection(this);
        }
        else
        {
            spans.Synchronize();
        }
        return spans;
    }
    public Point4 GetBounds()
    {
        // The translation part of the full transform, that is, where the text origin lands.
        return ComputeTransform().GetTranslation();
    }
    /// <summary>
    /// Starts from [num*aiix, 0, 0, num, 0, aijh], then prepends TextMatrix and then Transform. For
    /// example, num 12, aiix 1 and aijh 2 give [12, 0, 0, 12, 0, 2] before the prepends.
    /// </summary>
    public AffineTransform2 ComputeTransform()
    {
        ConfigHost a = Properties.bdal();
        double num = a.aijd();
        AffineTransform2 matrix = new AffineTransform2(num * a.aiix(), 0.0, 0.0, num, 0.0, a.aijh());
        matrix.PrependMatrix(TextMatrix);
        matrix.PrependMatrix(Transform);
        return matrix;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override Bounds4 __ndefb53d45c90311eca0c3602()
    {
        return GetLayoutCache().GetOrBuildLayout(this).GetGlyphs();
    }
    /// <summary>
    /// A lazy iterator; nothing is computed until it is enumerated. Each content object's bounds
    /// are mapped through the text matrix, and the mmc value of the result is yielded.
    /// </summary>
    public System.Collections.Generic.IEnumerable<double> EnumerateWidths()
    {
        AffineTransform2 transform = GetTransform2();
        transform.IsInvertible();
        foreach (ContentObject item in CreateCursor())
        {
            Bounds4 bounds = item.aqvn();
            transform.TransformQuad(ref bounds);
            yield return bounds.mmc();
        }
    }
    public int SplitLines()
    {
        // The method returns 0 without changes when there is no owning collection, when the
        // content is not an array, or when no font is selected.
        if (budw == null)
        {
            return 0;
        }
        TextContent content = GetContent();
        PdfValue value = content.bhug();
        if (value.GetKind() != ValueKind.Array)
        {
            return 0;
        }
        int n = 0;
        ConfigHost host = Properties.bdal();
        double currentWidth = 0.0;
        // Gaps accumulated from numbers are multiplied by the negated aijn value and compared with
        // aijp. For example, aijn 0.01 turns -300 into 3, which splits when the limit is 2.
        double scale = -host.aijn();
        double limit = host.aijp();
        double fontSize;
        FontBase font = host.aijl(out fontSize);
        if (font == null)
        {
            return 0;
        }
        // Chooses whether the text matrix is moved across a gap with SkewBy or with ScaleBy.
        bool vertical = !font.IsSymbolic() && ((ToUnicodeCMap)font).UsesCustomWidths();
        int start = 0;
        TextObject result = this;
        AffineTransform2 textMatrix = TextMatrix;
        PdfArray list = (PdfArray)value;
        for (int i = 0; i < list.Count; i++)
        {
            PdfValue item = list[i];
            ValueKind kind = item.GetKind();
            if (kind == ValueKind.Number)
            {
                // Consecutive numbers add up, so several small adjustments in a row can together
                // exceed the limit.
                currentWidth += ((NumericValue)item).GetDouble();
            }
            else if (kind == ValueKind.String && currentWidth != 0.0)
            {
                currentWidth *= scale;
                if (currentWidth > limit)
                {
                    // The elements from start up to the previous one become a new text object
                    // inserted after the last inserted object, so the pieces stay in order. The
                    // text matrix is then advanced over that content with bhuo.
                    int length = Content.bhuk(i - 1, start);
                    if (length > 0)
                    {
                        GraphicsStateExtensions.SyncState(this);
                        result = budw.InsertText(result, Content.bhum(start, length), Properties);
                        result.Transform = Transform;
                        result.TextMatrix = textMatrix;
                        result.Content.bhuo(ref textMatrix, Properties.bdal());
                        start = i;
                        n++;
                    }
                    // The matrix moves by the gap even when no segment was inserted, so later
                    // pieces keep their position.
                    if (vertical)
                    {
                        textMatrix.SkewBy(currentWidth);
                    }
                    else
                    {
                        textMatrix.ScaleBy(currentWidth);
                    }
                }
                currentWidth = 0.0;
            }
        }
        // start is above 0 only after a split, so the remaining tail becomes one final object with
        // the shifted matrix.
        if (start > 0)
        {
            int length = Content.bhuk(list.Count - 1, start);
            if (length > 0)
            {
                GraphicsStateExtensions.SyncState(this);
                result = budw.InsertText(result, Content.bhum(start, length), Properties);
                result.Transform = Transform;
                result.TextMatrix = textMatrix;
                n++;
            }
        }
        // The original object is removed only when at least one replacement was inserted; the
        // count of new objects is returned.
        if (n > 0)
        {
            budw.Remove(this);
        }
        return n;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n96ad6bafdc73bedefb1c9c01(ColorSpace3 a)
    {
        double fontSize;
        // The selected font and size are read before the base call and set again after it, so that
        // font survives the base call.
        FontBase selectedFont = Properties.bdal().aijl(out fontSize);
        base.__n96ad6bafdc73bedefb1c9c01(a);
        GraphicsStateExtensions.SetTextFont(this, selectedFont, fontSize, true);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void Resources(ConfigHost a)
    {
        double fontSize;
        FontBase selectedFont = Properties.bdal().aijl(out fontSize);
        base.Resources(a);
        GraphicsStateExtensions.SetTextFont(this, selectedFont, fontSize, true);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override Brush3 CreateRunBox()
    {
        // Returns null when no font is set. The size is |num| times the y/x ratio of the text
        // matrix scale factors; that ratio stays 1 when num is NaN or zero, or when either factor
        // is zero. For example, num 10 with factors 2 and 3 gives 15.
        ConfigHost host = Properties.bdal();
        FontBase a = host.aijb();
        if (a == null)
        {
            return null;
        }
        double num = host.aijd();
        double num2 = 1.0;
        if (!double.IsNaN(num) && num != 0.0)
        {
            TextMatrix.GetScaleFactors(out var num3, out var num4);
            if (num3 != 0.0 && num4 != 0.0)
            {
                num2 = num4 / num3;
            }
        }
        jgm flags = jgm.None;
        // Bold simulation follows bdar, and italic simulation follows a y skew in the text matrix.
        if (Properties.bdar())
        {
            flags |= jgm.BoldSimulation;
        }
        if (TextMatrix.HasYSkew())
        {
            flags |= jgm.ItalicSimulation;
        }
        return new Brush3(Math.Abs(num) * num2, a.MeasureText(flags, false, default(DocumentPartKind?)));
    }
    public override string ToString()
    {
        // The builder comes from the pool and is given back by awak, which also returns the
        // string.
        System.Text.StringBuilder stringBuilder = StringBuilderPool.awai(16);
        AppendTo(stringBuilder);
        return StringBuilderPool.awak(stringBuilder);
    }
    internal void AppendTo(System.Text.StringBuilder a)
    {
        // Lays out all spans as a single group with empty transforms and writes the text into the
        // given builder.
        new LineWrapper(budv.bucn, new ElementTreeBuilder.ElementGroup[] { new ElementTreeBuilder.ElementGroup((from Element8 item in GetSpans()
                                                                                                                 select item).ToList(), AffineTransform2.GetEmpty(), false) }, LayoutOptions.rga(), AffineTransform2.GetEmpty(), AffineTransform2.GetEmpty(), a, null).Layout();
    }
    private protected override CloneResult CloneWith(
        ContentElementCollection owner
        , AttachMode a
    )
    {
        return CloneFor(owner, a);
    }
    internal TextObject CloneFor(
        ContentElementCollection owner
        , AttachMode a
    )
    {
        // GetContent flushes pending span state first, so the clone gets current content. CopyFrom
        // then copies the remaining state under the given attach mode.
        TextObject obj = new TextObject(owner, ColorSpace3.bdab, GetContent())
        {
            TextMatrix = TextMatrix
        };
        obj.CopyFrom(this, a);
        return obj;
    }
    /// <summary>
    /// Stores the inputs of the last build. The text state is compared by reference, the two
    /// transforms by equality, and the content value by reference, so replacing the content value
    /// forces a rebuild.
    /// </summary>
    private sealed class LayoutCache
    {
        private ConfigHost host;

        private AffineTransform2 textTransform;

        private AffineTransform2 shapeTransform;

        private PdfValue contentValue;

        private GlyphRunCache layout;

        public GlyphRunCache GetOrBuildLayout(TextObject a)
        {
            if ((object)host == (object)GraphicsStateExtensions.ResolveText(a) && shapeTransform == a.GetTransform() && textTransform == a.GetTransform2() && (object)contentValue == (object)a.GetContent().bhug())
            {
                return layout;
            }
            FontMetrics2 metrics = GraphicsStateExtensions.ResolveText(a).aiis(null);
            BoundsRect bounds = BoundsRect.ytx(System.Linq.Enumerable.Select((System.Collections.Generic.IEnumerable<ObjectNode>)a.GetSpans(), (ObjectNode node) => node.aand()));
            // The text matrix is combined with the shape transform, and the result is used both
            // for glyph bounds and for the x scale of the advance.
            AffineTransform2 transform = a.GetTransform2() * a.GetTransform();
            Bounds4 glyphs = metrics.aeio(bounds, transform);
            // The advance is the span bounds' yts value multiplied by the combined transform's x
            // scale.
            double value = bounds.yts() * transform.GetScaleX();
            layout = new GlyphRunCache(glyphs, value);
            // The inputs are recorded only after the new layout is stored, so the next call can
            // compare against them.
            host = GraphicsStateExtensions.ResolveText(a);
            shapeTransform = a.GetTransform();
            textTransform = a.GetTransform2();
            contentValue = a.GetContent().bhug();
            return layout;
        }
    }
    /// <summary>
    /// Holds the glyph bounds and advance computed together by one LayoutCache build.
    /// </summary>
    private struct GlyphRunCache
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Bounds4 glyphs;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly double advance;

        public GlyphRunCache(
            Bounds4 glyphs
            , double a
        )
        {
            this.glyphs = glyphs;
            advance = a;
        }
        public readonly Bounds4 GetGlyphs()
        {
            return glyphs;
        }
        public readonly double GetAdvance()
        {
            return advance;
        }
    }
}
