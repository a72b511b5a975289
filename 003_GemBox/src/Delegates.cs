/*
 * Delegate types for callbacks over spans, altering or converting them without copying.
 */
using System;
using System.Numerics;

internal delegate void Vector4Action(Span<Vector4> values);

internal delegate void SpanTransform2<TSource, TTarget>(ReadOnlySpan<TSource> source, Span<TTarget> target);
