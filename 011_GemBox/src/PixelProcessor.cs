/*
 * Delegate taking a Span<Vector4> and one extra argument; T0 is contravariant, so a delegate for a
 * base type can be assigned where a derived type is expected.
 */
#nullable disable

using System;
using System.Numerics;

delegate void PixelProcessor<in T0>(Span<Vector4> p0, T0 p1);
