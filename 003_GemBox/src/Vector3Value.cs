/*
 * Immutable three-float value type with component-wise equality and a hash built from the same
 * three components, so equal values hash alike.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal readonly struct Vector3Value : IEquatable<Vector3Value>
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector3Value(float x, float y, float z)
	{
		this.X = x;
		this.Y = y;
		this.Z = z;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector3Value(Vector3 v)
	{
		this = default(Vector3Value);
		this.X = v.X;
		this.Y = v.Y;
		this.Z = v.Z;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(Vector3Value a, Vector3Value b)
	{
		// == and != go through Equals, so they share its NaN handling, unlike comparing the float
		// fields directly with ==.
		return a.Equals(b);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(Vector3Value a, Vector3Value b)
	{
		return !a.Equals(b);
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine<float, float, float>(this.X, this.Y, this.Z);
	}

	public override string ToString()
	{
		// Formats with the invariant culture, so the decimal separator does not depend on the
		// current culture.
		return FormattableString.Invariant(FormattableStringFactory.Create(StringTable.GetLabel(-535609808), new object[]
		{
			this.X,
			this.Y,
			this.Z
		}));
	}

	public override bool Equals(object obj)
	{
		if (!(obj is Vector3Value))
		{
			return false;
		}
		Vector3Value o = (Vector3Value)obj;
		return this.Equals(o);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(Vector3Value other)
	{
		// Uses float.Equals, so a NaN component equals NaN, and 0 equals -0.
		return this.X.Equals(other.X) && this.Y.Equals(other.Y) && this.Z.Equals(other.Z);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float X;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float Y;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float Z;
}
