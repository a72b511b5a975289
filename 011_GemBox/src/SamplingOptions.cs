/// <summary>
/// Gaussian Blur type configurator.
/// </summary>
internal sealed class SamplingOptions : ExpressionArg {
	private readonly float sigma;

	private readonly int radius;

	/// <summary>
	/// Default constructor, takes value 3 for sigma and
	/// calculates radius based on sigma value using <see cref="GaussianKernels.GetKernelRadius"/>.
	/// </summary>
	public SamplingOptions()
	  : this(3f, GaussianKernels.GetKernelRadius(3f)) {
	}


	/// <summary>
	/// Constructor, takes value <paramref name="sigma"/> for parameter <paramref name="sigma"/> and
	/// calculates radius based on sigma value using <see cref="GaussianKernels.GetKernelRadius"/>.
	/// </summary>
	public SamplingOptions(float sigma)
	  : this(sigma, GaussianKernels.GetKernelRadius(sigma)) {
	}


	/// <summary>
	/// Constructor, takes value <paramref name="radius"/> for parameter <paramref name="radius"/> and
	/// calculates sigma as a third of the radius.
	/// </summary>
	public SamplingOptions(int radius)
	  : this(radius / 3f, radius) {
	}


	/// <summary>
	/// Constructor, create new instance of <see cref="SamplingOptions"/> class and assign value <paramref name="sigma"/>,<paramref name="radius"/> to
	/// read-only fields <see cref="sigma"/> and <see cref="radius"/> respectively.
	/// </summary>
	public SamplingOptions(float sigma, int radius) {
		this.sigma = sigma;
		this.radius = radius;
	}


	/// <summary>
	/// Gets the sigma value of the blur.
	/// </summary>
	public float GetScale() {
		return sigma;
	}


	/// <summary>
	/// Gets count of pixels in row (and column) for blur operation.
	/// Each intermediate pixel value is computed as the weighted average of the <see cref="radius"/>*2+1 row (or column) pixels.
	/// </summary>
	public int GetKernelSize() {
		return radius;
	}

	/// <summary>
	/// Returns the image processor to use when performing operations after the creation step.
	/// </summary>
	/// <typeparam name="TPixel">The pixel format.</typeparam>
	/// <param name="configuration">The configuration which allows altering default behaviour.</param>
	/// <param name="source">The source image for the current processor instance.</param>
	/// <param name="sourceRectangle">The source area to process for the current processor instance.</param>
	/// <returns>The <see cref="ImageProcessor{TPixel}"/>.</returns>
	public ImageProcessor<TPixel> CreateProcessor<TPixel>(RenderContext2 configuration, Canvas3<TPixel> source, BoxRect sourceRectangle)
	  where TPixel : unmanaged, IPixel<TPixel> {
		return new GaussianBlurProcessor<TPixel>(configuration, this, source, sourceRectangle);
	}
}
