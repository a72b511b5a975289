/// <summary>
/// Draw overloads that all funnel into one path. A raw brush is wrapped in a BrushWrapper, and a
/// missing clip is replaced by a draw context made from the builder. The final overload outlines
/// the clip and passes that outline, the brush and the options to AddFill, with null as the last
/// argument.
/// </summary>
internal static class ShapeExtensions2
{
    public static IGraphicsBuilder Draw(this IGraphicsBuilder builder, Brush2 brush, DrawOptions options)
    {
        return Draw(builder, new BrushWrapper(brush), options);
    }

    public static IGraphicsBuilder Draw(this IGraphicsBuilder builder, ClipRegion clip, Brush2 brush, DrawOptions options)
    {
        return Draw(builder, clip, new BrushWrapper(brush), options);
    }

    public static IGraphicsBuilder Draw(this IGraphicsBuilder builder, Equatable brush, DrawOptions options)
    {
        return Draw(builder, TransformExtensions.CreateDrawContext(builder), brush, options);
    }

    public static IGraphicsBuilder Draw(this IGraphicsBuilder builder, ClipRegion clip, Equatable brush, DrawOptions options)
    {
        return FillExtensions.AddFill(builder, ClipExtensions.CreateOutline(clip), brush, options, null);
    }
}
