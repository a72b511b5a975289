/*
 * Delegate that takes a source span of doubles and a destination span of doubles.
 */
using System;

internal delegate void SpanPairAction(Span<double> source, Span<double> destination);
