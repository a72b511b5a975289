/// <summary>
/// Overloads that all funnel into Place, which applies a PixelBufferFactory filter to the canvas.
/// When an argument is left out, the anchor comes from ShapeHelper.GetDefaultAnchor(canvas) and the
/// color is Color2.Black. Position then defaults to 0.5 relative on both axes, while floats given
/// for x and y are cast to absolute Measurement values. Overloads that take a Context pass it on to
/// ApplyFilter.
/// </summary>
internal static class ShapeExtensions2
{
    public static Canvas2 PlaceShape(this Canvas2 canvas)
    {
        return PlaceShape(canvas, ShapeHelper.GetDefaultAnchor(canvas));
    }

    public static Canvas2 PlaceShape(this Canvas2 canvas, Color2 color)
    {
        return PlaceShape(canvas, ShapeHelper.GetDefaultAnchor(canvas), color);
    }

    public static Canvas2 PlaceShape(this Canvas2 canvas, float x, float y)
    {
        return PlaceShape(canvas, ShapeHelper.GetDefaultAnchor(canvas), x, y);
    }

    public static Canvas2 PlaceShape(this Canvas2 canvas, Context context)
    {
        return PlaceShape(canvas, ShapeHelper.GetDefaultAnchor(canvas), context);
    }

    public static Canvas2 PlaceShape(this Canvas2 canvas, Color2 color, float x, float y, Context context)
    {
        return PlaceShape(canvas, ShapeHelper.GetDefaultAnchor(canvas), color, x, y, context);
    }

    public static Canvas2 PlaceShape(this Canvas2 canvas, Anchor anchor)
    {
        return Place(canvas, anchor, Color2.Black, Measurement.RelativeX(0.5f), Measurement.RelativeY(0.5f));
    }

    public static Canvas2 PlaceShape(this Canvas2 canvas, Anchor anchor, Color2 color)
    {
        return Place(canvas, anchor, color, Measurement.RelativeX(0.5f), Measurement.RelativeY(0.5f));
    }

    public static Canvas2 PlaceShape(this Canvas2 canvas, Anchor anchor, float x, float y)
    {
        return Place(canvas, anchor, Color2.Black, (Measurement)x, (Measurement)y);
    }

    public static Canvas2 PlaceShape(this Canvas2 canvas, Anchor anchor, Context context)
    {
        return Place(canvas, anchor, Color2.Black, Measurement.RelativeX(0.5f), Measurement.RelativeY(0.5f), context);
    }

    public static Canvas2 PlaceShape(this Canvas2 canvas, Anchor anchor, Color2 color, float x, float y, Context context)
    {
        return Place(canvas, anchor, color, (Measurement)x, (Measurement)y, context);
    }

    private static Canvas2 Place(this Canvas2 canvas, Anchor anchor, Color2 color, Measurement x, Measurement y, Context context)
    {
        return canvas.ApplyFilter(new PixelBufferFactory(anchor, color, x, y), context);
    }

    private static Canvas2 Place(this Canvas2 canvas, Anchor anchor, Color2 color, Measurement x, Measurement y)
    {
        return canvas.ApplyFilter(new PixelBufferFactory(anchor, color, x, y));
    }
}
