/*
 * Action that fills a span of unmanaged T from a buffer passed by read-only reference through the
 * in modifier, which avoids copying it.
 */
using System;

internal interface ISpanAction<T> where T : unmanaged
{
    void Invoke(in IReadOnlyBuffer source, Span<T> destination);
}
