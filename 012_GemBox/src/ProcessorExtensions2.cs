/*
 * Renders the template text onto the canvas and returns that canvas for chaining.
 */
using System;

internal static class ProcessorExtensions2
{
    public static Canvas2 Apply(this Canvas2 canvas, ReadOnlySpan<char> source, Context context)
    {
        new TemplateRenderer(canvas).Render(source, context);
        return canvas;
    }
}
