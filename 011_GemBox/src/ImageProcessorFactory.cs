internal sealed partial class ImageProcessorFactory : ExpressionArg
{
	/// <summary>
	/// The source goes into akej and the flag into the readonly enabled field.
	/// </summary>
	public ImageProcessorFactory(fvx source, bool enabled)
	{
		this.akej = source;
		this.enabled = enabled;
	}

	public fvx GetSource()
	{
		return this.akej;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	/// <summary>
	/// Builds a new gsl&lt;TPixel&gt; on each call, handing it this factory with the context,
	/// canvas and bounds.
	/// </summary>
	public ImageProcessor<TPixel> CreateProcessor<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new gsl<TPixel>(context, this, canvas, bounds);
	}

	private readonly bool enabled;
}
