/*
 * Receives a writable Vector4 span plus caller-supplied state.
 */
using System;
using System.Numerics;

internal delegate void VertexSpanCallback<in T>(Span<Vector4> span, T state);
