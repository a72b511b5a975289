/*
 * Stores a context, draw options, a name, two sources (at least one of which must be given) and an
 * optional shape, and exposes them through getters. CreateRenderer hands the whole object to a
 * DrawingRenderer for a chosen pixel type, so the renderer works from these stored values.
 */
using System;
internal class ImageDrawingFactory : ImageSourceBase
{
    private readonly BrushSource primarySource;
    private readonly IShape shape;
    private readonly ImageContext context;
    private readonly DrawOptions options;
    private readonly string name;
    private readonly FallbackSource secondarySource;
    private readonly CurvePoint placeholder;

    public ImageDrawingFactory(
        ImageContext context,
        DrawOptions options,
        string name,
        BrushSource primarySource,
        FallbackSource secondarySource,
        IShape shape = null)
    {
        ArgumentCheck.pbs(name, StringLookup.ogo(-1326013309));
        // The single & evaluates both checks. The constructor throws only when both sources are
        // null, so either one on its own may be missing.
        if (primarySource is null & secondarySource is null)
        {
            throw new ArgumentNullException(StringLookup.ogo(-1326013258));
        }

        this.context = context;
        this.options = options;
        this.name = name;
        this.primarySource = primarySource;
        this.secondarySource = secondarySource;
        this.shape = shape;
    }

    public BrushSource GetPrimarySource() => primarySource;

    public IShape ExtraSettings => shape;

    public ImageContext GetContext() => context;

    public DrawOptions GetOptions() => options;

    public string GetName() => name;

    public FallbackSource GetSecondarySource() => secondarySource;

    public CurvePoint GetPlaceholder() => placeholder;

    /// <summary>
    /// Each call builds a new DrawingRenderer; TPixel must be an unmanaged IPixel type.
    /// </summary>
    public Renderer<TPixel> CreateRenderer<TPixel>(
        FontMetrics3 metrics,
        ColorTable<TPixel> colors,
        QuantizerOptions quantizer)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        return new DrawingRenderer<TPixel>(metrics, this, colors, quantizer);
    }
}
