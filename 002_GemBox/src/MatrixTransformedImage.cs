/// <summary>
/// Wraps a recorded page drawing as a drawable image with a transform. WithTransform returns a copy
/// that shares every field except the matrix. Draw replays the recording through a ContentRenderer
/// anchored at the media box's left-top corner. Render always throws, so only Draw can paint it.
/// Equality and the hash use just the soft mask reference and the rounded transform, so instances
/// with other differing fields still compare equal.
/// </summary>
internal sealed class MatrixTransformedImage : TransformedDrawable, System.IEquatable<MatrixTransformedImage>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly SoftMask softMask;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PageRenderKey renderKey;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly RecordedDrawing drawing;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IRenderContext renderContext;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DrawingSurfaceBase surface;

    public MatrixTransformedImage(SoftMask softMask, PageRenderKey renderKey, RecordedDrawing drawing, IRenderContext renderContext, DrawingSurfaceBase surface, System.Numerics.Matrix3x2 transform = default(System.Numerics.Matrix3x2)) : base(transform)
    {
        this.softMask = softMask;
        this.renderKey = renderKey;
        this.drawing = drawing;
        this.renderContext = renderContext;
        this.surface = surface;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override BrushBounds CreateNode()
    {
        // The drawing's page flags are returned with WindingFillRule cleared.
        return drawing.GetPage() & (~BrushBounds.WindingFillRule);
    }

    public override TransformedDrawable WithTransform(System.Numerics.Matrix3x2 transform)
    {
        return new MatrixTransformedImage(softMask, renderKey, drawing, renderContext, surface, transform);
    }

    public override DoubleSize Size
    {
        get
        {
            return renderKey.GetMediaBox().ToRect().GetSize();
        }
    }

    public override void Draw(DrawingContext3 context)
    {
        // The current Transform goes to the renderer, so each copy made by WithTransform replays
        // the same recording in its own placement.
        drawing.Replay(new ContentRenderer(((GemBox.Pdf.Content.PdfRect) renderKey.GetMediaBox()).LeftTop, context, renderContext, surface, renderKey, Transform), context);
    }

    public override void Render(ContentRenderer renderer, DrawingContext3 context, PreciseRect bounds, PreciseRect clip, System.Nullable<FontStyle4> style)
    {
        throw new System.InvalidOperationException();
    }

    public override bool Equals(ImageBase other)
    {
        MatrixTransformedImage image = other as MatrixTransformedImage;
        // An ImageBase of any other type is never equal.
        return image != null && Equals(image);
    }

    public bool Equals(MatrixTransformedImage other)
    {
        // The soft mask is compared by reference, so equal but separate masks do not match.
        return other != null && (object) softMask == (object) other.softMask && GetRoundedTransform() == other.GetRoundedTransform();
    }

    public override int GetHashCode()
    {
        // The hash is built from the same two values as Equals, so equal instances hash alike.
        return System.HashCode.Combine<SoftMask, double>(softMask, GetRoundedTransform());
    }

    public override string ToString(string format, System.IFormatProvider formatProvider)
    {
        // The format string is resolved at runtime and filled with the transform.
        return string.Format(formatProvider, ResourceStrings.ResolveString(1898103046), Transform);
    }
}
