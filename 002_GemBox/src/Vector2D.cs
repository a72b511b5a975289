/*
 * A mutable two-component double vector with arithmetic operators, linear interpolation, PDF
 * matrix transformation and implicit conversion from PdfPoint.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;

internal struct Vector2D : IFormattable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double X;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double Y;

	public Vector2D(double x, double y)
	{
		X = x;
		Y = y;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly Vector2D Zero = new Vector2D(0d, 0d);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly Vector2D UnitX = new Vector2D(1d, 0d);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly Vector2D UnitY = new Vector2D(0d, 1d);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly Vector2D One = new Vector2D(1d, 1d);

	/// <summary>
	/// Skips the square root, which is enough for comparing lengths.
	/// </summary>
	public double LengthSquared() => X * X + Y * Y;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2D Transform(in PdfMatrix matrix)
	{
		// The copy is passed by ref to receive the transformed coordinates, so this instance is
		// left unchanged.
		Vector2D result = this;
		matrix.TransformCoordinates(result.X, result.Y, ref result.X, ref result.Y);
		return result;
	}

	/// <summary>
	/// X and Y are formatted with the caller's format and provider and joined by three pieces taken
	/// from the resource strings.
	/// </summary>
	public string ToString(string format, IFormatProvider formatProvider) =>
		ResourceStrings.ResolveString(1898437039) + X.ToString(format, formatProvider) +
		ResourceStrings.ResolveString(1898411093) + Y.ToString(format, formatProvider) +
		ResourceStrings.ResolveString(1898437031);

	/// <summary>
	/// Uses the invariant culture, so the decimal separator does not depend on the current locale.
	/// </summary>
	public override string ToString() => ToString(ResourceStrings.ResolveString(1898332311), CultureInfo.InvariantCulture);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Vector2D Lerp(Vector2D start, Vector2D end, double amount) =>
		new Vector2D(ColorConstants.Lerp(start.X, end.X, amount), ColorConstants.Lerp(start.Y, end.Y, amount));

	public static Vector2D operator +(Vector2D left, Vector2D right) => new Vector2D(left.X + right.X, left.Y + right.Y);

	public static Vector2D operator -(Vector2D left, Vector2D right) => new Vector2D(left.X - right.X, left.Y - right.Y);

	public static Vector2D operator *(double factor, Vector2D vector) => new Vector2D(factor * vector.X, factor * vector.Y);

	/// <summary>
	/// Returns the scalar 2D cross product, not a dot product. UnitX * UnitY gives 1 and UnitY *
	/// UnitX gives -1, so the sign gives the turning direction.
	/// </summary>
	public static double operator *(Vector2D left, Vector2D right) => left.X * right.Y - left.Y * right.X;

	/// <summary>
	/// A zero divisor follows IEEE double rules and yields infinities or NaN rather than throwing.
	/// </summary>
	public static Vector2D operator /(Vector2D vector, double divisor) => new Vector2D(vector.X / divisor, vector.Y / divisor);

	public static implicit operator Vector2D(PdfPoint point) => new Vector2D(point.X, point.Y);
}
