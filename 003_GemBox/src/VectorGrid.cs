/*
 * An immutable pair that keeps an array of Vector4 and a jagged array of ComplexNumber together.
 * The constructor stores the array references as given, so the arrays are shared with the caller
 * and are not copied.
 */
using System.Diagnostics;
using System.Numerics;

internal readonly struct VectorGrid
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly Vector4[] Vectors;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly ComplexNumber[][] Grid;

    public VectorGrid(Vector4[] vectors, ComplexNumber[][] grid)
    {
        Vectors = vectors;
        Grid = grid;
    }
}
