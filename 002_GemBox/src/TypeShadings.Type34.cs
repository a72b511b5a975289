/// <summary>
/// Blurs a frame with a Gaussian kernel of 2·radius+1 taps (radius 3 gives 7), built once from the
/// options' sigma. Each application runs a ConvolutionFilter with the horizontal flag false and
/// disposes it afterwards.
/// </summary>
internal sealed class GaussianBlurFilter<TPixel> : ProcessorBase2<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
	private readonly float[] kernel;

	#region Constructors and destructors

	public GaussianBlurFilter(ImageCache cache, GaussianBlurOptions options, ImageFrame<TPixel> frame, ProcessingOptions processingOptions)
		: base(cache, frame, processingOptions) {
		int size = options.GetRadius() * 2 + 1;
		kernel = KernelFactory.CreateGaussianKernel(size, options.GetSigma());
	}

	#endregion

	#region Public and protected members

	public float[] GetKernel() {
		return kernel;
	}

	protected override void ApplyKernel(ImageSource4<TPixel> source) {
		using (var filter = new ConvolutionFilter<TPixel>(Cache, GetKernel(), false, Frame, GetOptions())) {
			filter.Apply(source);
		}
	}

	#endregion
}
