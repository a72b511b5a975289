/*
 * Callback mapping a read-only span of doubles into a separate destination span.
 */
using System;

internal delegate void SpanTransform(ReadOnlySpan<double> source, Span<double> destination);
