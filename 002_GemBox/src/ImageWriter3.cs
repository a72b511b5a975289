/*
 * Prepares a command sink of GDI-style records for rendering a document page. BuildPipeline
 * configures the shared caching canvas, creates the sink from the page layout and appends a fixed
 * series of header records. Write does this for one page and sends the result to the stream.
 * GetPageBounds computes the content rectangle inside a page's margins.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class ImageWriter3 : PdfWriterBase2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected readonly CachingDrawingCanvas canvas;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IImageSettings settings;

    public ImageWriter3(IImageSettings settings, CachingDrawingCanvas canvas)
    {
        this.canvas = canvas;
        this.settings = settings ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898436956));
    }

    /// <summary>
    /// Only page 0 is written, and the canvas given to the constructor serves as the pipeline
    /// state.
    /// </summary>
    public void Write(IDocumentModel document, string path, Stream stream)
    {
        CommandSink commands = BuildPipeline(document, 0, this.settings, this.canvas);
        commands.aons(stream);
    }

    /// <summary>
    /// NaN margins yield an empty default rectangle. Otherwise width and height are the page size
    /// minus both opposite margins. Example: a page 600 wide with left 50 and right 30 gives x 50
    /// and width 520.
    /// </summary>
    protected static PreciseRect GetPageBounds(IDocumentModel document, int pageIndex, object state)
    {
        EdgeThickness margins = document.GetPageObject(pageIndex, state);
        if (margins.HasNaN())
        {
            return default(PreciseRect);
        }
        DoubleSize pageSize = document.GetPage(pageIndex);
        return new PreciseRect((float)margins.GetLeft(), (float)margins.GetTop(), (float)(pageSize.GetWidth() - (margins.GetLeft() + margins.GetRight())), (float)(pageSize.GetHeight() - (margins.GetTop() + margins.GetBottom())));
    }

    protected static CommandSink BuildPipeline(IDocumentModel document, int pageIndex, IImageSettings settings, object state)
    {
        DoubleSize pageSize = document.GetPage(pageIndex);
        Vector2 translate = new Vector2((float)LayoutHelpers.aonv(settings), (float)LayoutHelpers.aonw(settings));
        // state must be a CachingDrawingCanvas, or the cast throws InvalidCastException.
        CachingDrawingCanvas canvas = (CachingDrawingCanvas)state;
        Vector2 vector = new Vector2(1000f, 1000f);
        canvas.SetTranslation(vector);
        canvas.SetScale(translate);
        // The clip region is the page size times 1000, rounded up on each axis: a width of 8.5
        // becomes 8500, and 8.5002 becomes 8501.
        canvas.SetClipRegion(IntSize2D.Create((int)Math.Ceiling((double)(pageSize.GetWidth() * vector.X)), (int)Math.Ceiling((double)(pageSize.GetHeight() * vector.Y))));
        PageLayout layout = PageLayout.pxs(pageSize, translate);
        IntRect bounds = layout.pws();
        CommandSink result = CommandSink.aono(layout, null, null);
        // The records are appended in this fixed order, starting with the anisotropic mapping
        // mode. The finished sink is passed to SetPageProperty before it is returned.
        result.aonl().Add(Mapping.igw(MapMode.MM_ANISOTROPIC));
        result.aonl().Add(PenFactory.ardz(BoundedItem.anhs(0, 0)));
        result.aonl().Add(BrushFactory.aebp(canvas.GetClipRegion()));
        result.aonl().Add(ColorFactory.tpp(BoundedItem.anhs(0, 0)));
        result.aonl().Add(AreaFactory.afdn(IntSize2D.Create(bounds.Width(), bounds.Height())));
        result.aonl().Add(FillModeFactory.arjv(FillMode.WINDING));
        result.aonl().Add(Marker.wpz(2147483662u));
        document.SetPageProperty(pageIndex, result, state);
        return result;
    }
}
