/// <summary>
/// Filters channels with a weight kernel built once in the constructor, with a width of radius * 2
/// + 1 (radius 3 gives size 7) and the given sigma. Each ProcessItem call runs a disposable
/// ItemProcessor over the channel using these weights.
/// </summary>
internal sealed class KernelFilter<T> : FilterBase<T> where T : unmanaged, IElement<T>
{
	public KernelFilter(FilterContext context, KernelParameters parameters, FrameState<T> source, FilterOptions options) : base(context, source, options)
	{
		int size = parameters.GetRadius() * 2 + 1;
		this.weights = KernelFactory.CreateKernel(size, parameters.GetSigma());
	}

	public float[] GetWeights()
	{
		return this.weights;
	}

	protected override void ProcessItem(Channel<T> channel)
	{
		using (ItemProcessor<T> processor = new ItemProcessor<T>(this.ProcessorContext, this.GetWeights(), false, this.ProcessorBounds, this.GetProcessorOptions()))
		{
			processor.Process(channel);
		}
	}

	private readonly float[] weights;
}
