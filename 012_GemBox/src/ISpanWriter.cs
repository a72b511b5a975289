/*
 * Writes the item at an index into a span of unmanaged elements.
 */
using System;

internal interface ISpanWriter<T>
    where T : unmanaged
{
    void Write(
        int index,
        Span<T> destination
    );
}
