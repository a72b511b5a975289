/// <summary>
/// Shorthand fills for a shape built from a FloatPoint2 array. Each overload wraps the points in a
/// ShapeGroup and forwards to FillExtensions.AddFill with null as the last argument, passing the
/// clip region when given and wrapping a Brush2 in a BrushWrapper. Each returns whatever AddFill
/// returns.
/// </summary>
internal static class ContentExtensions3
{
#region ExtensionMethods

	public static IGraphicsBuilder AddElements(this IGraphicsBuilder builder, ClipRegion clip, Equatable fill, FloatPoint2[] points)
	{
		return FillExtensions.AddFill(builder, clip, fill, new ShapeGroup(points), null);
	}

	public static IGraphicsBuilder AddElements(this IGraphicsBuilder builder, Equatable fill, FloatPoint2[] points)
	{
		return FillExtensions.AddFill(builder, fill, new ShapeGroup(points), null);
	}

	public static IGraphicsBuilder AddElements(this IGraphicsBuilder builder, ClipRegion clip, Brush2 brush, FloatPoint2[] points)
	{
		return FillExtensions.AddFill(builder, clip, new BrushWrapper(brush), new ShapeGroup(points), null);
	}

	public static IGraphicsBuilder AddElements(this IGraphicsBuilder builder, Brush2 brush, FloatPoint2[] points)
	{
		return FillExtensions.AddFill(builder, new BrushWrapper(brush), new ShapeGroup(points), null);
	}

#endregion
}
