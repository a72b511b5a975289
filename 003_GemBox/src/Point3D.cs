/*
 * An immutable triple of floats with value equality that converts to and from
 * System.Numerics.Vector3. Both equality operators go through Equals, which compares each
 * component with float.Equals. Under that rule NaN equals NaN, unlike with the float == operator.
 * Hashing and text output are built from the same three components.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal readonly struct Point3D : IEquatable<Point3D>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float X;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float Y;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float Z;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Point3D(float x, float y, float z)
		: this(new Vector3(x, y, z))
	{
	}

	public Point3D(Vector3 vector)
	{
		X = vector.X;
		Y = vector.Y;
		Z = vector.Z;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(Point3D x, Point3D y)
	{
		return x.Equals(y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(Point3D x, Point3D y)
	{
		return !x.Equals(y);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector3 ToVector3()
	{
		return new Vector3(X, Y, Z);
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(X, Y, Z);
	}

	public override string ToString()
	{
		// Invariant formatting keeps the number format the same whatever the current culture.
		return FormattableString.Invariant(FormattableStringFactory.Create(StringTable.GetLabel(-535609778), X, Y, Z));
	}

	public override bool Equals(object obj)
	{
		if (!(obj is Point3D))
		{
			return false;
		}
		Point3D other = (Point3D)obj;
		return Equals(other);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(Point3D other)
	{
		// float.Equals treats two NaN components as equal, so points holding NaN still compare
		// equal to themselves.
		if (X.Equals(other.X) && Y.Equals(other.Y))
		{
			return Z.Equals(other.Z);
		}
		return false;
	}
}
