/*
 * Lanczos resampling kernel whose window radius is sigma, with preset instances for radii 2, 3, 5
 * and 8. ApplyScale gives the weight for a distance, and ApplyToPixelBuffer passes this kernel to
 * the frame's transform.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

readonly struct LanczosKernel : IPixelOperation
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float sigma;

	public LanczosKernel(float sigma)
	{
		this.sigma = sigma;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static LanczosKernel Lanczos2 = new LanczosKernel(2f);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static LanczosKernel Lanczos3 = new LanczosKernel(3f);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static LanczosKernel Lanczos5 = new LanczosKernel(5f);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static LanczosKernel Lanczos8 = new LanczosKernel(8f);

	/// <inheritdoc />
	public float Sigma => this.sigma;

	/// <inheritdoc />
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float ApplyScale(float value)
	{
		// The kernel is symmetric, so only the magnitude of the distance matters.
		if (value < 0F)
		{
			value = -value;
		}

		float sigma = this.Sigma;

		// Nonzero only inside the window: with sigma 2, a value of 1 gives Sinc(1) * Sinc(0.5),
		// while a value of 2 or more gives 0.
		if (value < sigma)
		{
			return AbsDifferenceSums.Sinc(value) * AbsDifferenceSums.Sinc(value / sigma);
		}
		else
		{
			return 0;
		}
	}

	/// <inheritdoc />
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyToPixelBuffer<TPixel>(ImageFrame3<TPixel> sampler)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		sampler.ApplyTransform<LanczosKernel>(in this);
	}
}
