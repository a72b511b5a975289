/*
 * A callback that reads color components from one span and writes its results into another.
 */
using System;

internal delegate void ColorTransform2(Span<double> input, Span<double> output);
