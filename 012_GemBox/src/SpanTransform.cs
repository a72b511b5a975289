/*
 * Delegate that converts a read-only span of TSource elements into a writable span of TTarget
 * elements.
 */
using System;

internal delegate void SpanTransform<TSource, TTarget>(ReadOnlySpan<TSource> source, Span<TTarget> destination);
