/// <summary>
/// Extension overloads on Canvas2 that turn a FloatRect into a RectangleClip of its x, y, width and
/// height and forward to CanvasBinder.Bind, with or without a ViewTransform. The Color2 overloads
/// first wrap the color in a FloatBufferProcessor and pass it through the Fill overloads.
/// </summary>
internal static class ContentBinderExtensions
{
    public static Canvas2 Bind(this Canvas2 canvas, ViewTransform transform, Fill fill, FloatRect bounds, Brush3 brush)
    {
        return CanvasBinder.Bind(canvas, transform, fill, new RectangleClip(bounds.GetX(), bounds.GetY(), bounds.GetWidth(), bounds.GetHeight()), brush);
    }

    public static Canvas2 Bind(this Canvas2 canvas, Fill fill, FloatRect bounds, Brush3 brush)
    {
        return CanvasBinder.Bind(canvas, fill, new RectangleClip(bounds.GetX(), bounds.GetY(), bounds.GetWidth(), bounds.GetHeight()), brush);
    }

    public static Canvas2 Bind(this Canvas2 canvas, ViewTransform transform, Color2 color, FloatRect bounds, Brush3 brush)
    {
        return Bind(canvas, transform, new FloatBufferProcessor(color), bounds, brush);
    }

    public static Canvas2 Bind(this Canvas2 canvas, Color2 color, FloatRect bounds, Brush3 brush)
    {
        return Bind(canvas, new FloatBufferProcessor(color), bounds, brush);
    }
}
