/*
 * Callback receiving a writable span of Vector4 values.
 */
using System;
using System.Numerics;

internal delegate void VectorSpanAction(Span<Vector4> vectors);
