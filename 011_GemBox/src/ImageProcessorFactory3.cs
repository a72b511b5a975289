/// <summary>
/// Carries an integer degree, 7 when none is given, and creates a pixel-typed processor for a
/// canvas and bounds, passing it this instance along with the render context.
/// </summary>
internal sealed class ImageProcessorFactory3 : ExpressionArg
{
	private readonly int degree;

	public ImageProcessorFactory3(int degree)
	{
		this.degree = degree;
	}

	public ImageProcessorFactory3() : this(7)
	{
	}

	public int GetDegree() => this.degree;

	public ImageProcessor<TPixel> CreateProcessor<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		return new ProcessorImplementation<TPixel>(context, this, canvas, bounds);
	}
}
