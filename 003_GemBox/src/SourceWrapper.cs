/// <summary>
/// Brush that wraps an encoder host together with a bounds rectangle and an optional alpha.
/// </summary>
internal sealed class SourceWrapper : Brush
{
    private readonly EncoderHost host;
    private readonly FloatRect bounds;
    private readonly float? alpha;

    /// <summary>
    /// Bounds default to the host's rectangle as given by SizeExtensions.ToRectangle; the internal
    /// constructor leaves alpha null.
    /// </summary>
    public SourceWrapper(EncoderHost host, float? alpha = null) : this(host, (FloatRect)SizeExtensions.ToRectangle(host))
    {
        this.alpha = alpha;
    }

    internal SourceWrapper(EncoderHost host, FloatRect bounds)
    {
        this.host = host;
        this.bounds = bounds;
    }

    /// <summary>
    /// Equality checks host identity and bounds only, so alpha takes no part in the comparison.
    /// </summary>
    public override bool Equals(Brush brush)
    {
        SourceWrapper other = brush as SourceWrapper;
        return other != null && ReferenceEquals(other.host, host) && other.bounds == bounds;
    }
}
