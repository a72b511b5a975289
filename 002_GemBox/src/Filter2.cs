/*
 * Delegate type for an operation that works through a span of four-component float vectors, one
 * per pixel, and returns nothing.
 */
using System;
using System.Numerics;

internal delegate void Filter2(Span<Vector4> pixels);
