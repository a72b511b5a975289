/*
 * Bundles five state parts (fill color, stroke style, text state, graphics state and border) into
 * one cacheable value with equality, hashing, scoped matching and cloning. Setters go through the
 * base class's SetField, and a shared read-only Default holds each part's default. EqualsCore,
 * AddHashParts, MatchesScope and ApplyParent each cover the same five fields. A new part has to be
 * added to all four to keep equality, hashing, matching and copying consistent.
 */
using System;

internal sealed class TextAppearance : CacheableItem<TextAppearance>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly TextAppearance Default;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FillColorState position;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private StrokeStyle3 bounds;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextState glyphs;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ExtGState line;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BorderStyle border;

    private TextAppearance() { }

    static TextAppearance()
    {
        // Default is assembled from each part's own default and marked read-only before it is
        // assigned, so it is never published in a writable state.
        var container = new TextAppearance()
        {
            position = FillColorState.Default,
            bounds = StrokeStyle3.Default,
            glyphs = TextState.Default,
            line = ExtGState.DefaultState,
            border = BorderStyle.Default,
        };

        container.SetReadOnly(true);
        Default = container;
    }

    protected override ApplyScope GetDefaultScope()
    {
        return ApplyScope.All;
    }

    // ===== Properties =====

    public FillColorState GetPosition()
    {
        return position;
    }

    public void SetPosition(FillColorState value)
    {
        this.SetField<FillColorState>(ref position, value);
    }

    public StrokeStyle3 GetBounds()
    {
        return bounds;
    }

    public void SetBounds(StrokeStyle3 value)
    {
        this.SetField<StrokeStyle3>(ref bounds, value);
    }

    public TextState GetGlyphs()
    {
        return glyphs;
    }

    public void SetGlyphs(TextState value)
    {
        this.SetField<TextState>(ref glyphs, value);
    }

    public ExtGState GetLine()
    {
        return line;
    }

    public void SetLine(ExtGState value)
    {
        this.SetField<ExtGState>(ref line, value);
    }

    public BorderStyle GetBorder()
    {
        return border;
    }

    public void SetBorder(BorderStyle value)
    {
        this.SetField<BorderStyle>(ref border, value);
    }

    internal bool IsInsideBounds()
    {
        // True only when the rendering mode passes HasPaint for Fill | Stroke, the stroke color
        // and alpha equal the fill's, and the stroke width is at least 2% of the font size. At
        // font size 12, a width of 0.24 qualifies and 0.2 does not.
        return PaintOperatorExtensions.HasPaint(glyphs.GetRenderingMode(), PathPaintMode.Fill | PathPaintMode.Stroke)
            && bounds.GetColor() == position.ToPdfColor() && bounds.GetAlpha() == position.GetAlpha()
            && bounds.GetWidth() >= 0.02 * glyphs.GetFontSize();
    }

    /// <summary>
    /// Copy-on-write for one part. A read-only part, such as one taken from Default, is replaced
    /// through SetField by a writable clone and then returned, so the caller can change it without
    /// touching the shared instance. A writable part is returned as is.
    /// </summary>
    internal T EnsureValue<T>(ref T cache) where T : CacheableItem<T>
    {
        if (cache.IsReadOnly())
            this.SetField<T>(ref cache, cache.CloneState(null));

        return cache;
    }

    public bool MatchesScope(TextAppearance value, ApplyScope maskFlags)
    {
        // Reference equality short-circuits. Otherwise every part must match under the same mask;
        // && binds tighter than ||, so all five comparisons form one group.
        return ReferenceEquals(this, value)
            || position.Matches(value.position, maskFlags)
               && bounds.Matches(value.bounds, maskFlags)
               && glyphs.Matches(value.glyphs, maskFlags)
               && line.Matches(value.line, maskFlags)
               && border.Matches(value.border, maskFlags);
    }

    protected override bool EqualsCore(TextAppearance value)
    {
        return position.Equals(value.position)
            && bounds.Equals(value.bounds)
            && glyphs.Equals(value.glyphs)
            && line.Equals(value.line)
            && border.Equals(value.border);
    }

    protected override void AddHashParts(ref System.HashCode hash)
    {
        // Hashes exactly the parts EqualsCore compares, so equal instances produce equal hashes.
        hash.Add<int>(position.GetHashCode());
        hash.Add<int>(bounds.GetHashCode());
        hash.Add<int>(glyphs.GetHashCode());
        hash.Add<int>(line.GetHashCode());
        hash.Add<int>(border.GetHashCode());
    }

    protected override void ApplyParent(PdfDocumentCopier copyContext)
    {
        // With a copier, every part is cloned against it regardless of read-only state. Without
        // one, only writable parts are cloned and read-only parts stay shared.
        if (copyContext != null)
        {
            this.position = position.CloneState(copyContext);
            this.bounds = bounds.CloneState(copyContext);
            this.glyphs = glyphs.CloneState(copyContext);
            this.line = line.CloneState(copyContext);
            this.border = border.CloneState(copyContext);
        }
        else
        {
            CloneIfWritable<FillColorState>(ref this.position);
            CloneIfWritable<StrokeStyle3>(ref this.bounds);
            CloneIfWritable<TextState>(ref this.glyphs);
            CloneIfWritable<ExtGState>(ref this.line);
            CloneIfWritable<BorderStyle>(ref this.border);
        }
    }

    private static void CloneIfWritable<T>(ref T cache) where T : CacheableItem<T>
    {
        // A read-only part is kept by reference. A writable one is cloned so that the two
        // appearances cannot change each other's state.
        if (!cache.IsReadOnly())
            cache = cache.CloneState(null);
    }
}
