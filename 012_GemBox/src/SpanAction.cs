/*
 * Callback that receives a writable Span of T and returns nothing.
 */
using System;

internal delegate void SpanAction<T>(
    Span<T> span
);
