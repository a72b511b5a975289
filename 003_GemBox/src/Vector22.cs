/*
 * A two-dimensional double vector with public mutable X and Y, supporting componentwise
 * arithmetic, affine transform, interpolation and formatting.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;

internal struct Vector22 : IFormattable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double X, Y;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly Vector22 Zero = new Vector22(0, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly Vector22 UnitX = new Vector22(1, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly Vector22 UnitY = new Vector22(0, 1);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly Vector22 One = new Vector22(1, 1);

    public Vector22(double x, double y)
    {
        this.X = x;
        this.Y = y;
    }

    /// <summary>
    /// Skips the square root, so (3, 4) gives 25.
    /// </summary>
    public double LengthSquared()
    {
        return (this.X * this.X) + (this.Y * this.Y);
    }

    /// <summary>
    /// Works on a copy of this vector, so the receiver is unchanged; TransformPoint writes the new
    /// coordinates into that copy through ref.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector22 Transform(in AffineTransform matrix)
    {
        Vector22 result = this;
        AffineTransform transform = matrix;
        transform.TransformPoint(result.X, result.Y, ref result.X, ref result.Y);
        return result;
    }

    public string ToString(string format, IFormatProvider formatProvider)
    {
        return StringTable.GetLabel(-535621360) + this.X.ToString(format, formatProvider) + StringTable.GetLabel(-535577909) + this.Y.ToString(format, formatProvider) + StringTable.GetLabel(-535621368);
    }

    /// <summary>
    /// Uses the invariant culture, so the decimal separator does not follow the current thread's
    /// culture.
    /// </summary>
    public override string ToString()
    {
        return ToString(StringTable.GetLabel(-535804113), CultureInfo.InvariantCulture);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Vector22 Lerp(Vector22 value1, Vector22 value2, double amount)
    {
        return new Vector22(
            Corner2.afjg(value1.X, value2.X, amount),
            Corner2.afjg(value1.Y, value2.Y, amount));
    }

    public static Vector22 operator +(Vector22 value1, Vector22 value2)
    {
        return new Vector22(value1.X + value2.X, value1.Y + value2.Y);
    }

    public static Vector22 operator -(Vector22 value1, Vector22 value2)
    {
        return new Vector22(value1.X - value2.X, value1.Y - value2.Y);
    }

    /// <summary>
    /// Only the scalar-on-the-left form is defined here, as in 2 * v.
    /// </summary>
    public static Vector22 operator *(double value1, Vector22 value2)
    {
        return new Vector22(value1 * value2.X, value1 * value2.Y);
    }

    /// <summary>
    /// Not the dot product but the 2D cross product X1*Y2 - Y1*X2: UnitX * UnitY is 1, UnitY *
    /// UnitX is -1, and parallel vectors give 0.
    /// </summary>
    public static double operator *(Vector22 value1, Vector22 value2)
    {
        return (value1.X * value2.Y) - (value1.Y * value2.X);
    }

    /// <summary>
    /// Division by 0 follows IEEE rules and gives infinities or NaN instead of throwing.
    /// </summary>
    public static Vector22 operator /(Vector22 value1, double value2)
    {
        return new Vector22(value1.X / value2, value1.Y / value2);
    }

    /// <summary>
    /// Implicit conversion that takes X from bgln() and Y from bglo().
    /// </summary>
    public static implicit operator Vector22(ColorValue value)
    {
        return new Vector22(value.bgln(), value.bglo());
    }
}
