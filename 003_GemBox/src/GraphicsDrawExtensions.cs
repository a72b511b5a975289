/// <summary>
/// Chains DrawAll overloads that narrow their arguments toward one core call. A color is wrapped as
/// an ItemWrapper brush, a brush and width become a ScaleOperation shape, and a missing chart is
/// taken from TransformExtensions3.ToSnapshot on the context. The core overload calls
/// SeriesExtensions.AddSeries once for each Canvas in the geometry, passing null as the last
/// argument. It adds nothing for an empty geometry and returns the same context, so calls can be
/// chained.
/// </summary>
internal static class GraphicsDrawExtensions
{
    public static IStyleContext DrawAll(this IStyleContext context, Chart2 chart, ShapeBase2 shape, GeometryBase geometry)
    {
        foreach (Canvas canvas in geometry)
            SeriesExtensions.AddSeries(context, chart, shape, canvas, (Canvas) null);
        return context;
    }

    public static IStyleContext DrawAll(this IStyleContext context, ShapeBase2 shape, GeometryBase geometry) => GraphicsDrawExtensions.DrawAll(context, TransformExtensions3.ToSnapshot(context), shape, geometry);

    public static IStyleContext DrawAll(this IStyleContext context, Chart2 chart, Brush brush, float width, GeometryBase geometry)
    {
        return GraphicsDrawExtensions.DrawAll(context, chart, (ShapeBase2) new ScaleOperation(brush, width), geometry);
    }

    public static IStyleContext DrawAll(this IStyleContext context, Brush brush, float width, GeometryBase geometry)
    {
        return GraphicsDrawExtensions.DrawAll(context, (ShapeBase2) new ScaleOperation(brush, width), geometry);
    }

    public static IStyleContext DrawAll(this IStyleContext context, Chart2 chart, ColorValue3 color, float width, GeometryBase geometry)
    {
        return GraphicsDrawExtensions.DrawAll(context, chart, (Brush) new ItemWrapper(color), width, geometry);
    }

    public static IStyleContext DrawAll(this IStyleContext context, ColorValue3 color, float width, GeometryBase geometry)
    {
        return GraphicsDrawExtensions.DrawAll(context, (Brush) new ItemWrapper(color), width, geometry);
    }
}
