/*
 * Pairs a vertex array with per-entry weighted-index arrays, keeping the caller's array references
 * as given.
 */
using System.Diagnostics;
using System.Numerics;

internal readonly struct ShapeData
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Vector4[] Vertices;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly WeightedIndex[][] Weights;

	public ShapeData(Vector4[] vertices, WeightedIndex[][] weights)
	{
		this.Vertices = vertices;
		this.Weights = weights;
	}
}
