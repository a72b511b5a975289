/*
 * Holds three float components that are clamped to fixed ranges when the struct is built, plus a
 * Point3D anchor that defaults to WhitePointKind.xxs. Every constructor chains to the
 * Vector3-and-anchor one, so no instance can hold an out-of-range component. Equality and hashing
 * cover the three components and the anchor, while ToString prints only the components, using
 * invariant culture.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

#nullable enable

internal readonly struct AngledPoint : IEquatable<AngledPoint>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly float X;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly float Y;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly float Z;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Point3D Anchor;

	/// <summary>
	/// Lower and upper corners passed to Vector3.Clamp in the constructor: X stays in [0, 100], Y
	/// in [-200, 200] and Z in [0, 360].
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly Vector3 LowerBound = new Vector3(0f, -200f, 0f);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private static readonly Vector3 UpperBound = new Vector3(100f, 200f, 360f);

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly Point3D DefaultAnchor = WhitePointKind.xxs;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public AngledPoint(float x, float y, float z)
		: this(x, y, z, AngledPoint.DefaultAnchor)
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public AngledPoint(float x, float y, float z, Point3D anchor)
		: this(new Vector3(x, y, z), anchor)
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public AngledPoint(Vector3 value)
		: this(value, AngledPoint.DefaultAnchor)
	{
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public AngledPoint(Vector3 value, Point3D anchor)
	{
		this = default(AngledPoint);
		// Clamping happens before any field is set, so (120, -250, 400) is stored as (100, -200,
		// 360).
		value = Vector3.Clamp(value, AngledPoint.LowerBound, AngledPoint.UpperBound);
		X = value.X;
		Y = value.Y;
		Z = value.Z;
		Anchor = anchor;
	}

	public static bool operator ==(AngledPoint left, AngledPoint right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(AngledPoint left, AngledPoint right)
	{
		return !left.Equals(right);
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine<float, float, float, Point3D>(X, Y, Z, Anchor);
	}

	public override string ToString()
	{
		return FormattableString.Invariant($"({X},{Y},{Z})");
	}

	public override bool Equals(object? obj)
	{
		if (obj is AngledPoint)
		{
			AngledPoint other = (AngledPoint)obj;
			return Equals(other);
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(AngledPoint other)
	{
		// Components compare with float.Equals, so they must match exactly, and the anchor is
		// compared only when all three do.
		if (X.Equals(other.X) && Y.Equals(other.Y) && Z.Equals(other.Z))
		{
			return Anchor.Equals(other.Anchor);
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float GetPercentage()
	{
		// Gives Y as a percentage of X, so X = 50 and Y = 25 return 50. When X and Y are both 0
		// the division yields NaN, and that case returns 0.
		float percentage = 100f * (Y / X);
		if (float.IsNaN(percentage))
		{
			return 0f;
		}
		return percentage;
	}
}
