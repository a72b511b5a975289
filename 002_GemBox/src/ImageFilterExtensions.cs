/// <summary>
/// Overloads that stroke a graphics builder within a rectangle, all ending in
/// ShapeExtensions.ApplyStroke. A brush is wrapped in BrushWrapper and a colour with a width
/// becomes a DecorationPaint. Overloads without a clip get one from
/// TransformExtensions.CreateDrawContext(builder), and each forwards to the next more general
/// overload.
/// </summary>
internal static class ImageFilterExtensions
{
    public static IGraphicsBuilder ApplyBoundedStroke(this IGraphicsBuilder builder, ClipRegion clip, DecorationEffect effect, BoundsF bounds, DrawOptions options)
    {
        // The bounds are passed as left, top, right and bottom edges, not as a position and a
        // size.
        return ShapeExtensions.ApplyStroke(builder, clip, effect, new ConversionContext(bounds.GetLeft(), bounds.GetTop(), bounds.GetRight(), bounds.GetBottom()), options);
    }

    public static IGraphicsBuilder ApplyBoundedStroke(this IGraphicsBuilder builder, DecorationEffect effect, BoundsF bounds, DrawOptions options)
    {
        return ApplyBoundedStroke(builder, TransformExtensions.CreateDrawContext(builder), effect, bounds, options);
    }

    public static IGraphicsBuilder ApplyBoundedStroke(this IGraphicsBuilder builder, ClipRegion clip, Equatable color, float width, BoundsF bounds, DrawOptions options)
    {
        return ApplyBoundedStroke(builder, clip, (DecorationEffect)new DecorationPaint(color, width), bounds, options);
    }

    public static IGraphicsBuilder ApplyBoundedStroke(this IGraphicsBuilder builder, Equatable color, float width, BoundsF bounds, DrawOptions options)
    {
        return ApplyBoundedStroke(builder, (DecorationEffect)new DecorationPaint(color, width), bounds, options);
    }

    public static IGraphicsBuilder ApplyBoundedStroke(this IGraphicsBuilder builder, ClipRegion clip, Brush2 brush, float width, BoundsF bounds, DrawOptions options)
    {
        return ApplyBoundedStroke(builder, clip, (Equatable)new BrushWrapper(brush), width, bounds, options);
    }

    public static IGraphicsBuilder ApplyBoundedStroke(this IGraphicsBuilder builder, Brush2 brush, float width, BoundsF bounds, DrawOptions options)
    {
        return ApplyBoundedStroke(builder, (Equatable)new BrushWrapper(brush), width, bounds, options);
    }
}
