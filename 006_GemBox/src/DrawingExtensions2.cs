/*
 * Extension overloads on Canvas2 that take the geometry as a callback. Each overload fills in one
 * default, either a FloatBufferProcessor fill built from a color or the transform from
 * PaintHelper.bkmf, and forwards to the last overload. That overload runs the step on a new gbu
 * builder and passes the bgtq result, the fill and the transform to ipm.bxoj.
 */
using System;

internal static class DrawingExtensions2
{
    public static Canvas2 ApplyTo(this Canvas2 canvas, Color2 color, Action<gbu> step)
    {
        return ApplyTo(canvas, (Fill)new FloatBufferProcessor(color), step);
    }

    public static Canvas2 ApplyTo(this Canvas2 canvas, ViewTransform transform, Color2 color, Action<gbu> step)
    {
        return ApplyTo(canvas, transform, (Fill)new FloatBufferProcessor(color), step);
    }

    public static Canvas2 ApplyTo(this Canvas2 canvas, Fill fill, Action<gbu> step)
    {
        return ApplyTo(canvas, PaintHelper.bkmf(canvas), fill, step);
    }

    public static Canvas2 ApplyTo(this Canvas2 canvas, ViewTransform transform, Fill fill, Action<gbu> step)
    {
        // bxoj is called inside the using block, so it runs before the builder is disposed.
        using (gbu builder = new gbu())
        {
            step(builder);
            return ipm.bxoj(canvas, transform, fill, builder.bgtq(), (Brush3)null);
        }
    }
}
