/*
 * Callback over a span of Vector4 values with a contravariant previous argument.
 */
using System;
using System.Numerics;

internal delegate void VectorBufferAction<in T>(
    Span<Vector4> c,
    T previous
);
