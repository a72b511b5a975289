/*
 * A pixel operation configured by ProcessingOptions. Its per-row state struct bundles the compute
 * stream, bounds, a vector kernel, pooled weight and row buffers, and the pixel view.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

internal sealed partial class TiledPixelOperation<TPixel> : PixelOperationBase<TPixel>
	where TPixel : unmanaged, IPixel<TPixel>
{
	private ProcessingOptions processingOptions;

	public TiledPixelOperation(ComputeStream stream, ProcessingOptions options, PixelImage<TPixel> source, PixelBounds bounds)
		: base(stream, source, bounds)
	{
		this.processingOptions = options;
	}

	private readonly partial struct TiledPixelState : IPixelOperation
	{
		private readonly ComputeStream stream;
		private readonly PixelBounds bounds;
		private readonly IVectorKernel<TPixel> kernel;
		/// <summary>
		/// The struct holds these owners by reference, so every copy of the state shares the same
		/// pooled memory.
		/// </summary>
		private readonly IMemoryOwner<float> weights;
		private readonly IMemoryOwner<TPixel> rowBuffer;
		private readonly PixelMemoryView<TPixel> pixels;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public TiledPixelState(ComputeStream stream, PixelBounds bounds, IVectorKernel<TPixel> kernel, IMemoryOwner<float> weights, IMemoryOwner<TPixel> rowBuffer, PixelMemoryView<TPixel> pixels)
		{
			this.stream = stream;
			this.bounds = bounds;
			this.kernel = kernel;
			this.weights = weights;
			this.rowBuffer = rowBuffer;
			this.pixels = pixels;
		}
	}
}
