/*
 * Operation over a writable span of Vector4 values, given an anchor.
 */
using System;
using System.Numerics;

internal interface IVectorOperation
{
    void ProcessVectors(Span<Vector4> vectors, Anchor2 anchor);
}
