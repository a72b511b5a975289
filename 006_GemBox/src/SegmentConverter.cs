using System;

/// <summary>
/// Converts a span of values into another.
/// </summary>
internal delegate void SegmentConverter<TSource, TTarget>(ReadOnlySpan<TSource> source, Span<TTarget> destination);
