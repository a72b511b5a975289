/*
 * Immutable pair of float coordinates with value equality, used alike by ==, != and both Equals
 * overloads.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct FloatPoint2 : IEquatable<FloatPoint2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float X;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float Y;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public FloatPoint2(float x, float y)
	{
		X = x;
		Y = y;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(FloatPoint2 left, FloatPoint2 right)
	{
		return left.Equals(right);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(FloatPoint2 left, FloatPoint2 right)
	{
		return !left.Equals(right);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override int GetHashCode()
	{
		return HashCombiner.Of(X, Y);
	}

	/// <summary>
	/// Uses the invariant culture, so the point (1.5, 2) prints as "1.5,2" whatever the current
	/// culture is.
	/// </summary>
	public override string ToString()
	{
		return FormattableString.Invariant($"{X},{Y}");
	}

	public override bool Equals(object obj)
	{
		if (object.ReferenceEquals(obj, null))
		{
			return false;
		}
		if (!(obj is FloatPoint2))
		{
			return false;
		}
		return Equals((FloatPoint2)obj);
	}

	/// <summary>
	/// float.Equals treats NaN as equal to NaN, so points with NaN components compare equal here,
	/// unlike == applied to the raw floats.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(FloatPoint2 other)
	{
		if (X.Equals(other.X))
		{
			return Y.Equals(other.Y);
		}
		return false;
	}
}
