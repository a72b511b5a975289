#nullable disable


/// <summary>
/// An immutable bundle of surface, paint and draw options.
/// </summary>
internal sealed class PaintContext : ContentOperator
{
    private readonly Equatable paint;
    private readonly DrawOptions options;
    private readonly ClipRegion surface;

    public PaintContext(ClipRegion surface, Equatable paint, DrawOptions options)
    {
        this.options = options;
        this.paint = paint;
        this.surface = surface;
    }

    /// <summary>
    /// Gets the paint.
    /// </summary>
    /// <returns>The paint.</returns>
    public Equatable Paint() => paint;

    /// <summary>
    /// Gets the draw options.
    /// </summary>
    /// <returns>The draw options.</returns>
    public DrawOptions Options() => options;

    /// <summary>
    /// Gets the surface.
    /// </summary>
    /// <returns>The surface.</returns>
    public ClipRegion Surface() => surface;
}
