/// <summary>
/// Pairs an Anchor with the vivid colour matrix given to the base, and builds an OutlineRenderer
/// for each request, passing itself so the renderer can read the anchor.
/// </summary>
internal sealed class DrawStyle : ConfigurationSourceBase
{
	private readonly Anchor anchor;

	public DrawStyle(Anchor anchor)
		: base(ColorMatrices.GetVividMatrix())
	{
		this.anchor = anchor;
	}

	public Anchor GetConfiguration()
	{
		return anchor;
	}

	public override FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context)
	{
		return new OutlineRenderer<TPixel>(settings, this, image, context);
	}
}
