/*
 * Builds a quantizer buffer source that fills with one element value taken from the shape style.
 * Its ShapeState struct carries the render context, placement, buffer owner, blender, centre point
 * and start and end values into scanline processing.
 */
using System.Buffers;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed partial class VectorBufferSource<T> : QuantizerBase<T>
	where T : unmanaged, IElement<T>
{
	public VectorBufferSource(RenderContext context, ShapeStyle style, BufferDescriptor<T> descriptor, Placement placement)
		: base(context, descriptor, placement)
	{
		this.style = style;
		// The style value is converted to an element once, here, and the stored fillValue is used
		// from then on.
		this.fillValue = ElementConverter<T>.Default.FromValue(style.GetValue());
	}

	private readonly partial struct ShapeState : IScanlineProcessor<float>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public ShapeState(RenderContext context, Placement placement, IMemoryOwner<T> memoryOwner, PixelBlender<T> blender, Vector2 center, float startValue, float endValue, RowAccessor<T> rows)
		{
			this.context = context;
			this.placement = placement;
			this.memoryOwner = memoryOwner;
			this.blender = blender;
			this.center = center;
			this.startValue = startValue;
			this.endValue = endValue;
			this.rows = rows;
		}
	}
}
