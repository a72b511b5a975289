/*
 * Immutable complex value with float parts that can multiply a scalar, a Vector4 (giving a dvz
 * whose aryz and arza hold the copies scaled by the real and imaginary parts) or a dvz treated as
 * lane-wise complex data.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Numerics;

internal readonly struct ComplexNumber : IEquatable<ComplexNumber>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float Real;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly float Imaginary;

	public ComplexNumber(float real, float imaginary)
	{
		Real = real;
		Imaginary = imaginary;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ComplexNumber operator *(ComplexNumber value, float factor)
	{
		return new ComplexNumber(value.Real * factor, value.Imaginary * factor);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static dvz operator *(ComplexNumber value, Vector4 vector)
	{
		return new dvz
		{
			aryz = vector * value.Real,
			arza = vector * value.Imaginary
		};
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static dvz operator *(ComplexNumber value, dvz vector)
	{
		Vector4 aryz = value.Real * vector.aryz - value.Imaginary * vector.arza;
		Vector4 arza = value.Real * vector.arza + value.Imaginary * vector.aryz;
		return new dvz
		{
			aryz = aryz,
			arza = arza
		};
	}

	/// <summary>
	/// float.Equals counts NaN equal to NaN, keeping Equals reflexive.
	/// </summary>
	public bool Equals(ComplexNumber other)
	{
		if (Real.Equals(other.Real))
		{
			return Imaginary.Equals(other.Imaginary);
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is ComplexNumber)
		{
			ComplexNumber other = (ComplexNumber)obj;
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return Real.GetHashCode() * 397 ^ Imaginary.GetHashCode();
	}

	public override string ToString()
	{
		// The extra label goes in only when Imaginary is non-negative, since a negative value
		// prints its own minus sign.
		return $"{Real}{((Imaginary >= 0f) ? StringTable.GetLabel(-535608342) : string.Empty)}{Imaginary}{StringTable.GetLabel(-535608350)}";
	}
}
