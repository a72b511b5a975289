/// <summary>
/// Carries a FloatCurveSet and an enabled flag that are fixed at construction. CreateProcessor
/// passes this object, together with the configuration, frame and render options, to a new
/// iji&lt;TPixel&gt; that it returns as the quantizer.
/// </summary>
internal sealed class ProcessorFactory : Operation
{
	private readonly FloatCurveSet options;

	private readonly bool enabled;

	public ProcessorFactory(FloatCurveSet options, bool enabled)
	{
		this.options = options;
		this.enabled = enabled;
	}

	public FloatCurveSet GetOptions()
	{
		return options;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public IQuantizer<TPixel> CreateProcessor<TPixel>(Configuration configuration, ImageFrame<TPixel> frame, RenderOptions renderOptions) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new iji<TPixel>(configuration, this, frame, renderOptions);
	}
}
