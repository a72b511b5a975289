/*
 * Callback over a span of unmanaged values, given a gzl by read-only reference.
 */
using System;

internal interface ISpanCallback<T> where T : unmanaged
{
    void Invoke(in gzl colorProfile, Span<T> line);
}
