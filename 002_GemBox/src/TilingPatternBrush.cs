/*
 * A brush that fills by replaying a recorded drawing, either once through Draw or repeated as a
 * grid of tiles across a mask area through Render. Instances are immutable, and WithTransform
 * returns a copy with a new matrix. Equality and hashing both use the pattern and the key's
 * options by reference, the stroking color by value, and the rounded transform.
 */
using System;
using System.Numerics;

internal sealed class TilingPatternBrush : TransformedDrawable, IEquatable<TilingPatternBrush>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GemBox.Pdf.Content.Patterns.PdfTilingPattern pattern;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GemBox.Pdf.Content.PdfColor? strokingColor;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly PageRenderKey key;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly RecordedDrawing drawing;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly IRenderContext renderContext;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DrawingSurfaceBase surface;

    public TilingPatternBrush(
        GemBox.Pdf.Content.Patterns.PdfTilingPattern pattern,
        GemBox.Pdf.Content.PdfColor? strokingColor,
        PageRenderKey key,
        RecordedDrawing drawing,
        IRenderContext renderContext,
        DrawingSurfaceBase surface,
        Matrix3x2 matrix = default) : base(matrix)
    {
        this.pattern = pattern;
        this.strokingColor = strokingColor;
        this.key = key;
        this.drawing = drawing;
        this.renderContext = renderContext;
        this.surface = surface;
    }

    public override BrushBounds CreateNode()
    {
        return this.drawing.GetPage();
    }

    public override TransformedDrawable WithTransform(Matrix3x2 matrix)
    {
        return new TilingPatternBrush(this.pattern, this.strokingColor, this.key, this.drawing, this.renderContext, this.surface, matrix);
    }

    internal Vector2 GetTileSize()
    {
        return this.key.GetMediaBox().bpox().bmkk();
    }

    public override DoubleSize Size => this.key.GetMediaBox().bpov().bmlt();

    public override void Draw(DrawingContext3 recordingContext)
    {
        // A new renderer is started at the media box's top-left corner with this brush's
        // transform, and the recording is replayed into it.
        this.drawing.Replay(new ContentRenderer(((GemBox.Pdf.Content.PdfRect)this.key.GetMediaBox()).LeftTop, recordingContext, this.renderContext, this.surface, this.key, Transform), recordingContext);
    }

    public override void Render(ContentRenderer context, DrawingContext3 canvas, PreciseRect originalBBox, PreciseRect maskBBox, FontStyle4? mask)
    {
        // Tile indexes run from the first tile reaching the mask's start to the last reaching its
        // end. Example: a tile from 0 to 10 and a mask from -5 to 25 give start floor(-0.5) = -1
        // and end ceil(15 / 10) = 2, so tiles -1 to 2 cover -10 to 30.
        int startXIndex = (int)Math.Floor((maskBBox.GetLeft() - originalBBox.GetLeft()) / originalBBox.GetWidth());
        int endXIndex = (int)Math.Ceiling((maskBBox.GetRight() - originalBBox.GetRight()) / originalBBox.GetWidth());
        int startYIndex = (int)Math.Floor((maskBBox.GetTop() - originalBBox.GetTop()) / originalBBox.GetHeight());
        int endYIndex = (int)Math.Ceiling((maskBBox.GetBottom() - originalBBox.GetBottom()) / originalBBox.GetHeight());
        double xStep = originalBBox.GetWidth();
        double yStep = originalBBox.GetHeight();
        for (int x = startXIndex; x <= endXIndex; x++)
        {
            for (int y = startYIndex; y <= endYIndex; y++)
            {
                // Each tile saves and restores state, so its offset never carries over to the next
                // tile; the tile at index 0, 0 needs no offset.
                context.SaveState();
                if (x != 0 || y != 0)
                {
                    Matrix3x2 offset = GeometryHelpers.CreateTranslation(x * xStep, y * yStep);
                    context.ApplyTransform(in offset);
                }
                this.drawing.Replay(context, canvas);
                context.RestoreState();
            }
        }
    }

    public override bool Equals(ImageBase obj)
    {
        return obj is TilingPatternBrush other && Equals(other);
    }

    public bool Equals(TilingPatternBrush other)
    {
        // The key's options are compared by reference, and the transform is compared after
        // rounding.
        return other is not null &&
               ReferenceEquals(this.pattern, other.pattern) &&
               this.strokingColor == other.strokingColor &&
               ReferenceEquals(this.key.GetOptions(), other.key.GetOptions()) &&
               this.GetRoundedTransform() == other.GetRoundedTransform();
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(this.pattern, this.strokingColor, this.key.GetOptions(), this.GetRoundedTransform());
    }

    public override string ToString(string format, IFormatProvider provider)
    {
        return string.Format(provider, ResourceStrings.ResolveString(1898103150), this.pattern, this.strokingColor, Transform);
    }
}
