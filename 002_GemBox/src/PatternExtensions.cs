/// <summary>
/// Six DrawPattern overloads, with or without a ClipRegion, all ending in
/// ShapeExtensions.ApplyStroke. An Equatable with a gamma is wrapped in a DecorationPaint, a Brush2
/// is first wrapped in a BrushWrapper, and a DecorationEffect is passed as given; the softMask
/// points are always wrapped in a RunSequence.
/// </summary>
internal static class PatternExtensions
{
	public static IGraphicsBuilder DrawPattern(this IGraphicsBuilder source, ClipRegion quality, Equatable interpolation, float gamma, DrawOptions colorMask, FloatPoint2[] softMask)
	{
		return ShapeExtensions.ApplyStroke(source, quality, new DecorationPaint(interpolation, gamma), new RunSequence(softMask), colorMask);
	}

	public static IGraphicsBuilder DrawPattern(this IGraphicsBuilder source, Equatable interpolation, float gamma, DrawOptions colorMask, FloatPoint2[] softMask)
	{
		return ShapeExtensions.ApplyStroke(source, new DecorationPaint(interpolation, gamma), new RunSequence(softMask), colorMask);
	}

	public static IGraphicsBuilder DrawPattern(this IGraphicsBuilder source, Brush2 format, float gamma, DrawOptions colorMask, FloatPoint2[] softMask)
	{
		// The cast to Equatable selects the Equatable overload instead of calling this Brush2
		// overload again.
		return DrawPattern(source, (Equatable)new BrushWrapper(format), gamma, colorMask, softMask);
	}

	public static IGraphicsBuilder DrawPattern(this IGraphicsBuilder source, ClipRegion quality, Brush2 format, float gamma, DrawOptions colorMask, FloatPoint2[] softMask)
	{
		return DrawPattern(source, quality, (Equatable)new BrushWrapper(format), gamma, colorMask, softMask);
	}

	public static IGraphicsBuilder DrawPattern(this IGraphicsBuilder source, ClipRegion quality, DecorationEffect interpolation, DrawOptions colorMask, FloatPoint2[] softMask)
	{
		return ShapeExtensions.ApplyStroke(source, quality, interpolation, new RunSequence(softMask), colorMask);
	}

	public static IGraphicsBuilder DrawPattern(this IGraphicsBuilder source, DecorationEffect interpolation, DrawOptions colorMask, FloatPoint2[] softMask)
	{
		return ShapeExtensions.ApplyStroke(source, interpolation, new RunSequence(softMask), colorMask);
	}
}
