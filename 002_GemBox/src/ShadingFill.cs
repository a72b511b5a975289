/*
 * A shading fill processor. The constructor stores the factory and converts the factory's source
 * to a pixel fill color once, so it is not converted again per row. ShadingSampler is an
 * ISpanCopier<float> that holds a row buffer, blender, target buffer, origin, factor and bias for
 * per-row work.
 */
using System.Buffers;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class ShadingFill<TPixel> : ProcessorBase2<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	public ShadingFill(ImageCache cache, ImageProcessorFactory factory, ImageFrame<TPixel> frame, ProcessingOptions options) : base(cache, frame, options)
	{
		this.factory = factory;
		fillColor = IValueInfo<TPixel>.Operations.ToPixel(factory.GetSource());
	}

	private readonly partial struct ShadingSampler : ISpanCopier<float>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ShadingSampler(ImageCache cache, ProcessingOptions options, IMemoryOwner<TPixel> rowBuffer, IPixelBlender<TPixel> blender, Vector2 origin, float factor, float bias, ImageBuffer<TPixel> target)
		{
			this.cache = cache;
			this.options = options;
			this.rowBuffer = rowBuffer;
			this.blender = blender;
			this.origin = origin;
			this.factor = factor;
			this.bias = bias;
			this.target = target;
		}
	}
}
