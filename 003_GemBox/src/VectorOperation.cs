/*
 * Delegate that reads a span of doubles and writes results into a destination span.
 */
using System;

internal delegate void VectorOperation(Span<double> source, Span<double> destination);
