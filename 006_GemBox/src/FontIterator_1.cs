/// <summary>
/// Passes a fixed faded colour matrix to the base.
/// </summary>
internal sealed class DefaultFactory2 : ConfigurationSourceBase
{
    public DefaultFactory2() : base(ColorMatrices.GetFadedMatrix()) { }
}

internal sealed class ImageFactory3 : ConfigurationSourceBase
{
    private readonly Anchor anchor;

    public ImageFactory3(Anchor anchor) : base(ColorMatrices.GetVintageMatrix())
    => this.anchor = anchor;

    public Anchor GetOptions() => this.anchor;

    public override FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context)
    => new iih<TPixel>(settings, this, image, context);
}
