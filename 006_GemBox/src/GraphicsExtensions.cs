/// <summary>
/// Fills a rectangle on a canvas, optionally through a view transform. The colour overloads wrap
/// the colour in a FloatBufferProcessor and forward to the fill overloads, which turn the
/// rectangle's position and size into a RectBrush and pass it to Painter.Paint.
/// </summary>
internal static class GraphicsExtensions
{
    public static global::Canvas2 ApplyStyle(this global::Canvas2 canvas, global::Color2 color, global::FloatRect rect) =>
        ApplyStyle(canvas, new global::FloatBufferProcessor(color), rect);

    public static global::Canvas2 ApplyStyle(this global::Canvas2 canvas, global::ViewTransform transform, global::Color2 color, global::FloatRect rect) =>
        ApplyStyle(canvas, transform, new global::FloatBufferProcessor(color), rect);

    public static global::Canvas2 ApplyStyle(this global::Canvas2 canvas, global::Fill fill, global::FloatRect rect) =>
        Painter.Paint(canvas, fill, new global::RectBrush(rect.GetX(), rect.GetY(), rect.GetWidth(), rect.GetHeight()));

    public static global::Canvas2 ApplyStyle(this global::Canvas2 canvas, global::ViewTransform transform, global::Fill fill, global::FloatRect rect) =>
        Painter.Paint(canvas, transform, fill, new global::RectBrush(rect.GetX(), rect.GetY(), rect.GetWidth(), rect.GetHeight()));
}
