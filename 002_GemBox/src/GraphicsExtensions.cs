/*
 * Offers Draw overloads that stroke a line through an array of points on a graphics builder. Each
 * overload converts its arguments and forwards them until one of the first two is reached. Those
 * two wrap the points in a ShapeGroup, call ShapeExtensions.ApplyStroke with a null final
 * argument, and return its result.
 */
#nullable disable


internal static class GraphicsExtensions
{
    /// <summary>
    /// Without an explicit clip region, the region comes from TransformExtensions.CreateDrawContext
    /// for this builder.
    /// </summary>
    public static IGraphicsBuilder Draw(
        this IGraphicsBuilder builder,
        DecorationEffect effect,
        FloatPoint2[] points) => ShapeExtensions.ApplyStroke(
        builder,
        TransformExtensions.CreateDrawContext(builder),
        effect,
        (DrawOptions)new ShapeGroup(points),
        null);

    public static IGraphicsBuilder Draw(
        this IGraphicsBuilder builder,
        ClipRegion clip,
        DecorationEffect effect,
        FloatPoint2[] points) => ShapeExtensions.ApplyStroke(
        builder,
        clip,
        effect,
        (DrawOptions)new ShapeGroup(points),
        null);

    /// <summary>
    /// A paint and a width become a DecorationPaint effect. The Brush2 overloads first wrap the
    /// brush in a BrushWrapper to obtain that paint.
    /// </summary>
    public static IGraphicsBuilder Draw(
        this IGraphicsBuilder builder,
        ClipRegion clip,
        Equatable paint,
        float width,
        FloatPoint2[] points) => builder.Draw(
        clip,
        (DecorationEffect)new DecorationPaint(paint, width),
        points);

    public static IGraphicsBuilder Draw(
        this IGraphicsBuilder builder,
        Equatable paint,
        float width,
        FloatPoint2[] points) => builder.Draw(
        (DecorationEffect)new DecorationPaint(paint, width),
        points);

    public static IGraphicsBuilder Draw(
        this IGraphicsBuilder builder,
        Brush2 brush,
        float width,
        FloatPoint2[] points) => builder.Draw(
        (Equatable)new BrushWrapper(brush),
        width,
        points);

    public static IGraphicsBuilder Draw(
        this IGraphicsBuilder builder,
        ClipRegion clip,
        Brush2 brush,
        float width,
        FloatPoint2[] points) => builder.Draw(
        clip,
        (Equatable)new BrushWrapper(brush),
        width,
        points);
}
