/*
 * A mutable point made of two floats, with component-wise arithmetic, value equality and
 * conversions to Vector2, Point2F and the integer-based Header. Every operator builds a new
 * instance from the accessors and leaves its operands unchanged; only SetX and SetY change a value
 * in place.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct FloatPoint2 : IEquatable<FloatPoint2>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly FloatPoint2 Empty;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private float x;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private float y;

	public FloatPoint2(float x, float y)
	{
		this.SetX(x);
		this.SetY(y);
	}

	public FloatPoint2(FloatPoint2 other)
	{
		// Assigning default first gives both fields a value before SetX and SetY are called as
		// instance methods on this.
		this = default(FloatPoint2);
		this.SetX(other.GetX());
		this.SetY(other.GetY());
	}

	public FloatPoint2(Point2F point)
	{
		this.SetX(point.bbnq());
		this.SetY(point.bbns());
	}

	static FloatPoint2()
	{
	}

	public readonly float GetX()
	{
		return this.x;
	}

	public void SetX(float value)
	{
		this.x = value;
	}

	public readonly float GetY()
	{
		return this.y;
	}

	public void SetY(float value)
	{
		this.y = value;
	}

	/// <summary>
	/// Uses float.Equals, and -0 equals 0 under that comparison, so (-0, 0) also counts as empty.
	/// </summary>
	public bool IsEmpty()
	{
		return this.Equals(Empty);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static implicit operator Vector2(FloatPoint2 point)
	{
		return new Vector2(point.GetX(), point.GetY());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static explicit operator Header(FloatPoint2 point)
	{
		// The int cast truncates each coordinate toward zero: (2.7, -2.7) becomes (2, -2).
		return new Header((int)point.GetX(), (int)point.GetY());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static explicit operator Point2F(FloatPoint2 point)
	{
		return new Point2F(point.GetX(), point.GetY());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static FloatPoint2 operator +(FloatPoint2 left, FloatPoint2 right)
	{
		return FloatPoint2.Add(left, right);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static FloatPoint2 operator -(FloatPoint2 left, FloatPoint2 right)
	{
		return FloatPoint2.Subtract(left, right);
	}

	public static FloatPoint2 operator *(float factor, FloatPoint2 point)
	{
		return FloatPoint2.Multiply(point, factor);
	}

	public static FloatPoint2 operator *(FloatPoint2 point, float factor)
	{
		return FloatPoint2.Multiply(point, factor);
	}

	public static FloatPoint2 operator /(FloatPoint2 point, float divisor)
	{
		// A zero divisor follows IEEE float rules, so (1, 0) / 0 gives (positive infinity, NaN).
		return new FloatPoint2(point.GetX() / divisor, point.GetY() / divisor);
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
	public static FloatPoint2 Add(FloatPoint2 left, FloatPoint2 right)
	{
		return new FloatPoint2(left.GetX() + right.GetX(), left.GetY() + right.GetY());
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static FloatPoint2 Subtract(FloatPoint2 left, FloatPoint2 right)
	{
		return new FloatPoint2(left.GetX() - right.GetX(), left.GetY() - right.GetY());
	}

	public static FloatPoint2 Transform(FloatPoint2 point, Matrix3x2 matrix)
	{
		// Applies the 3x2 affine matrix as x' = x*M11 + y*M21 + M31 and y' = x*M12 + y*M22 + M32.
		// A translation with M31 = 5 moves (1, 2) to (6, 2).
		Vector2 vector = Vector2.Transform(new Vector2(point.GetX(), point.GetY()), matrix);
		return new FloatPoint2(vector.X, vector.Y);
	}

	public void Deconstruct(out float x, out float y)
	{
		x = this.GetX();
		y = this.GetY();
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(this.GetX(), this.GetY());
	}

	public override string ToString()
	{
		// Places X and Y between three text pieces taken from StringTable.
		return $"{StringTable.GetLabel(-535572142)}{this.GetX()}{StringTable.GetLabel(-535606081)}{this.GetY()}{StringTable.GetLabel(-535606097)}";
	}

	public override bool Equals(object obj)
	{
		return obj is FloatPoint2 && this.Equals((FloatPoint2)obj);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(FloatPoint2 other)
	{
		// Unlike ==, float.Equals treats NaN as equal to NaN. Two points that hold NaN in the same
		// coordinate therefore compare equal here and through the == operator.
		return this.GetX().Equals(other.GetX()) && this.GetY().Equals(other.GetY());
	}

	private static FloatPoint2 Multiply(FloatPoint2 point, float factor)
	{
		// Both * overloads call this, so factor * point and point * factor give the same result:
		// (1, 2) * 3 is (3, 6).
		return new FloatPoint2(point.GetX() * factor, point.GetY() * factor);
	}
}
