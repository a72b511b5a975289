/*
 * Mutable pair of Vector4 values that Add accumulates componentwise and Blend combines as First *
 * diameter + Second * angle. For example, First (1,1,1,1) and Second (4,0,0,0) with Blend(2, 0.5)
 * give (4,2,2,2). Equality compares both vectors.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct Vector4Pair : IEquatable<Vector4Pair>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Vector4 First;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Vector4 Second;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Add(Vector4Pair other)
	{
		First += other.First;
		Second += other.Second;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public global::System.Numerics.Vector4 Blend(float diameter, float angle)
	{
		return First * diameter + Second * angle;
	}

	public bool Equals(Vector4Pair other)
	{
		return First.Equals(other.First) && Second.Equals(other.Second);
	}

	public override bool Equals(object obj)
	{
		if (obj is Vector4Pair)
		{
			Vector4Pair other = (Vector4Pair)obj;
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Multiplying First's hash by 397 before the XOR makes swapped pairs usually hash
		// differently.
		return First.GetHashCode() * 397 ^ Second.GetHashCode();
	}
}
