/*
 * Stores a start point, an end point and a radius, and for each requested pixel type builds a
 * Renderer from them plus the options and parts kept by the base class.
 */
using System.Diagnostics;

internal sealed partial class RendererFactory : RendererFactoryBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Point2F startPoint;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Point2F endPoint;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly float radius;

	public RendererFactory(Point2F startPoint, Point2F endPoint, float radius, RendererOptions options, params RendererPart[] parts) : base(options, parts)
	{
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		this.radius = radius;
	}

	public override IPixelRenderer<TPixel> CreateRenderer<TPixel>(Configuration configuration, ExecutionContext context, PixelImage<TPixel> image, FloatRect bounds)
	{
		// A new renderer is created on every call; the stored geometry is only read.
		return new Renderer<TPixel>(configuration, context, image, startPoint, endPoint, radius, GetOptions(), GetParts());
	}
}
