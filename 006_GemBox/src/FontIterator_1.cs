
/// <summary>
/// Keeps the Anchor passed at construction and gives the base the matrix from
/// ColorMatrices.GetVintageMatrix. For each image it creates an iih&lt;TPixel&gt; processor that
/// receives this instance.
/// </summary>
internal sealed class ImageFactory3 : ConfigurationSourceBase
{
    private readonly Anchor anchor;

    public ImageFactory3(Anchor anchor) : base(ColorMatrices.GetVintageMatrix())
    => this.anchor = anchor;

    public Anchor GetOptions() => this.anchor;

    public override FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context)
    => new iih<TPixel>(settings, this, image, context);
}
