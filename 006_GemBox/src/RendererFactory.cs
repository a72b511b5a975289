/// <summary>
/// An ImageFilter whose CreateRenderer builds a new idw&lt;TPixel&gt; from its three arguments on
/// every call, for unmanaged IPixel types.
/// </summary>
internal sealed class RendererFactory : ImageFilter
{
	public RendererFactory()
	{
	}

	public FrameProcessor<TPixel> CreateRenderer<TPixel>(ExecutionSettings wordprocessingShape, Image<TPixel> resourceGetter, Context documentOpenXmlLoadContext)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		return new idw<TPixel>(wordprocessingShape, resourceGetter, documentOpenXmlLoadContext);
	}
}
