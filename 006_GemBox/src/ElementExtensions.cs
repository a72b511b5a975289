/// <summary>
/// Attach overloads that funnel into one another. A colour becomes a FloatBufferProcessor fill, a
/// missing transform is taken from PaintHelper.bkmf on the canvas, and the last overload wraps
/// transform and fill in a FrameProcessorFactory.
/// </summary>
internal static class ElementExtensions
{
    public static Canvas2 Attach(this Canvas2 a, Color2 b)
        => a.Attach((Fill)new FloatBufferProcessor(b));

    public static Canvas2 Attach(this Canvas2 a, ViewTransform b, Color2 c)
        => a.Attach(b, (Fill)new FloatBufferProcessor(c));

    public static Canvas2 Attach(this Canvas2 a, Fill b)
        => a.Attach(PaintHelper.bkmf(a), b);

    public static Canvas2 Attach(this Canvas2 a, ViewTransform b, Fill c)
        => a.__n06625523b0600d6e1f3bf54b(new FrameProcessorFactory(b, c));
}
