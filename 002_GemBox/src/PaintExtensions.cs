/// <summary>
/// All Paint overloads funnel into the last one. A Brush2 is wrapped in a BrushWrapper, and a
/// missing clip region comes from TransformExtensions.CreateDrawContext. The last overload returns
/// builder.CloneWith called with a new RendererFactory.
/// </summary>
internal static class PaintExtensions
{
	public static IGraphicsBuilder Paint(this IGraphicsBuilder a, Brush2 b)
	{
		return a.Paint((Equatable)new BrushWrapper(b));
	}

	public static IGraphicsBuilder Paint(this IGraphicsBuilder a, ClipRegion b, Brush2 c)
	{
		return a.Paint(b, (Equatable)new BrushWrapper(c));
	}

	public static IGraphicsBuilder Paint(this IGraphicsBuilder a, Equatable b)
	{
		return a.Paint(TransformExtensions.CreateDrawContext(a), b);
	}

	public static IGraphicsBuilder Paint(this IGraphicsBuilder a, ClipRegion b, Equatable c)
	{
		return a.CloneWith((ContentOperator)new RendererFactory(b, c));
	}
}
