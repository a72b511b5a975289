/*
 * Declares blending of single paints and of spans, passing most paints by readonly in reference.
 */
using System;

internal interface IEffects
{
    Paint2 Blend(in Paint2 source, in Paint2 destination, in Paint2 amount);
    void Blend(ReadOnlySpan<Paint2> source, Span<Paint2> destination, Paint2 color, in Paint2 amount);
}
