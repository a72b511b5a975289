/// <summary>
/// StrokePath overloads for Canvas2 that all end in DrawingContextExtensions.oft, with the points
/// wrapped in a dje_zQF4DUDYUJ7MG9TPY2V72G8YQNJXA_ejd. Fill forms wrap the fill and width in a
/// StrokeBrush. Color2 forms wrap the colour in a FloatBufferProcessor and forward it with the same
/// width, brush and points. TransformedShape forms pass the shape directly. Overloads taking a
/// ViewTransform pass it to oft, and the rest call oft without one.
/// </summary>
internal static class TransformExtensions
{
    #region Static methods

    public static Canvas2 StrokePath(this Canvas2 canvas, ViewTransform transform, Fill fill, float width, Brush3 brush, Coordinate[] points) => DrawingContextExtensions.oft(canvas, transform, new StrokeBrush(fill, width), new dje_zQF4DUDYUJ7MG9TPY2V72G8YQNJXA_ejd(points), brush);
    public static Canvas2 StrokePath(this Canvas2 canvas, Fill fill, float width, Brush3 brush, Coordinate[] points) => DrawingContextExtensions.oft(canvas, new StrokeBrush(fill, width), new dje_zQF4DUDYUJ7MG9TPY2V72G8YQNJXA_ejd(points), brush);
    public static Canvas2 StrokePath(this Canvas2 canvas, Color2 color, float width, Brush3 brush, Coordinate[] points) => canvas.StrokePath(new FloatBufferProcessor(color), width, brush, points);
    public static Canvas2 StrokePath(this Canvas2 canvas, ViewTransform transform, Color2 color, float width, Brush3 brush, Coordinate[] points) => canvas.StrokePath(transform, new FloatBufferProcessor(color), width, brush, points);
    public static Canvas2 StrokePath(this Canvas2 canvas, ViewTransform transform, TransformedShape shape, Brush3 brush, Coordinate[] points) => DrawingContextExtensions.oft(canvas, transform, shape, new dje_zQF4DUDYUJ7MG9TPY2V72G8YQNJXA_ejd(points), brush);
    public static Canvas2 StrokePath(this Canvas2 canvas, TransformedShape shape, Brush3 brush, Coordinate[] points) => DrawingContextExtensions.oft(canvas, shape, new dje_zQF4DUDYUJ7MG9TPY2V72G8YQNJXA_ejd(points), brush);

    #endregion
}
