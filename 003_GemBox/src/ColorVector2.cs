/*
 * An immutable vector of three float components tagged with a color space, with value equality
 * over all four fields. The constructors that take no color space chain down to the full one using
 * DefaultColorSpace. Such vectors therefore equal only vectors that were also built on that
 * default.
 */
using System;
using System.Runtime.CompilerServices;
using System.Numerics;

internal readonly struct ColorVector2 : IEquatable<ColorVector2>
{
	#region Static members

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly Point3D DefaultColorSpace = WhitePointKind.Default;

	#endregion Static members

	#region Constructors

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ColorVector2(float x, float y, float z) : this(x, y, z, DefaultColorSpace) { }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ColorVector2(float x, float y, float z, Point3D colorSpace) : this(new Vector3(x, y, z), colorSpace) { }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ColorVector2(Vector3 value) : this(value, DefaultColorSpace) { }

	/// <summary>
	/// The components are copied out of the Vector3 one by one; the struct keeps no Vector3 of its
	/// own.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ColorVector2(Vector3 value, Point3D colorSpace)
	{
		this.X = value.X;
		this.Y = value.Y;
		this.Z = value.Z;
		ColorSpace = colorSpace;
	}

	#endregion Constructors

	#region Operators

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(ColorVector2 left, ColorVector2 right)
	{
		// Both operators delegate to Equals(ColorVector2), so NaN components compare equal here as
		// well.
		return left.Equals(right);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(ColorVector2 left, ColorVector2 right)
	{
		return !left.Equals(right);
	}

	#endregion Operators

	#region Methods

	public override int GetHashCode()
	{
		// Combines the same four fields that Equals compares.
		return HashBuilder.Combine(X, Y, Z, ColorSpace);
	}

	public override string ToString()
	{
		// Formats only X, Y and Z with the invariant culture. Two vectors in different color
		// spaces can therefore print identically yet be unequal.
		return FormattableString.Invariant(FormattableStringFactory.Create(StringTable.GetLabel(-535609630), X, Y, Z));
	}

	public override bool Equals(object obj)
	{
		return obj is ColorVector2 other && Equals(other);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(ColorVector2 other)
	{
		// float.Equals treats NaN as equal to NaN, unlike ==. A vector holding NaN still equals
		// itself and can serve as a dictionary key.
		return X.Equals(other.X) &&
			Y.Equals(other.Y) &&
			Z.Equals(other.Z) &&
			ColorSpace.Equals(other.ColorSpace);
	}

	#endregion //Methods

	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly float X;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly float Y;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly float Z;

	/// <summary>
	/// The color space is compared and hashed along with the components, so it is part of the
	/// vector's identity.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly Point3D ColorSpace;

	#endregion //Fields
}
