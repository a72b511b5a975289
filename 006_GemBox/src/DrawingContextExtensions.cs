/// <summary>
/// Pushes a ShapeFilter built from a transform, a shape and two brushes onto a Canvas2, and returns
/// the result of PushFilter. The six overloads all end in the first one. Overloads without a
/// ViewTransform take it from PaintHelper.GetTransform on the same canvas. A Fill with a width is
/// wrapped in a StrokeBrush, and a Color2 is wrapped in a FloatBufferProcessor and passed on as the
/// fill.
/// </summary>
internal static class DrawingContextExtensions
{
    public static Canvas2 WithShapeFilter(this Canvas2 canvas, ViewTransform transform, TransformedShape shape, Brush3 firstBrush, Brush3 secondBrush)
    {
        return canvas.PushFilter(new ShapeFilter(transform, shape, firstBrush, secondBrush));
    }

    public static Canvas2 WithShapeFilter(this Canvas2 canvas, TransformedShape shape, Brush3 firstBrush, Brush3 secondBrush)
    {
        // Reads the transform from the canvas at call time, so any transform change made after
        // this call has no effect on the filter.
        return DrawingContextExtensions.WithShapeFilter(canvas, PaintHelper.GetTransform(canvas), shape, firstBrush, secondBrush);
    }

    public static Canvas2 WithShapeFilter(this Canvas2 canvas, ViewTransform transform, Fill fill, float width, Brush3 firstBrush, Brush3 secondBrush)
    {
        return DrawingContextExtensions.WithShapeFilter(canvas, transform, new StrokeBrush(fill, width), firstBrush, secondBrush);
    }

    public static Canvas2 WithShapeFilter(this Canvas2 canvas, Fill fill, float width, Brush3 firstBrush, Brush3 secondBrush)
    {
        return DrawingContextExtensions.WithShapeFilter(canvas, new StrokeBrush(fill, width), firstBrush, secondBrush);
    }

    public static Canvas2 WithShapeFilter(this Canvas2 canvas, ViewTransform transform, Color2 color, float width, Brush3 firstBrush, Brush3 secondBrush)
    {
        // The FloatBufferProcessor built from the colour goes to the Fill overload, which then
        // wraps it in a StrokeBrush of the given width.
        return DrawingContextExtensions.WithShapeFilter(canvas, transform, new FloatBufferProcessor(color), width, firstBrush, secondBrush);
    }

    public static Canvas2 WithShapeFilter(this Canvas2 canvas, Color2 color, float width, Brush3 firstBrush, Brush3 secondBrush)
    {
        return DrawingContextExtensions.WithShapeFilter(canvas, new FloatBufferProcessor(color), width, firstBrush, secondBrush);
    }
}
