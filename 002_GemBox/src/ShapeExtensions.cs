/// <summary>
/// Overloads of ApplyStroke that all feed into the first one, which returns builder.CloneWith of a
/// new DrawOperation. Overloads without a clip take one from TransformExtensions.CreateDrawContext
/// on the builder. Those given a paint and width wrap them in DecorationPaint, and those given a
/// Brush2 first wrap it in BrushWrapper. A Brush2 call without a clip therefore passes through
/// three forwards before the clone.
/// </summary>
internal static class ShapeExtensions
{
	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder builder, ClipRegion clip, DecorationEffect effect, DrawOptions fillOptions, DrawOptions strokeOptions)
		=> builder.CloneWith(new DrawOperation(clip, effect, fillOptions, strokeOptions));

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder builder, DecorationEffect effect, DrawOptions fillOptions, DrawOptions strokeOptions)
		=> ApplyStroke(builder, TransformExtensions.CreateDrawContext(builder), effect, fillOptions, strokeOptions);

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder builder, ClipRegion clip, Equatable paint, float width, DrawOptions fillOptions, DrawOptions strokeOptions)
		=> ApplyStroke(builder, clip, new DecorationPaint(paint, width), fillOptions, strokeOptions);

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder builder, Equatable paint, float width, DrawOptions fillOptions, DrawOptions strokeOptions)
		=> ApplyStroke(builder, new DecorationPaint(paint, width), fillOptions, strokeOptions);

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder builder, ClipRegion clip, Brush2 brush, float width, DrawOptions fillOptions, DrawOptions strokeOptions)
		=> ApplyStroke(builder, clip, new BrushWrapper(brush), width, fillOptions, strokeOptions);

	public static IGraphicsBuilder ApplyStroke(this IGraphicsBuilder builder, Brush2 brush, float width, DrawOptions fillOptions, DrawOptions strokeOptions)
		=> ApplyStroke(builder, new BrushWrapper(brush), width, fillOptions, strokeOptions);
}
