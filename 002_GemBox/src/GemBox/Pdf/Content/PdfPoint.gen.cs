/*
 * Holds an immutable X/Y coordinate pair with value equality, text formatting as <X Y>, and
 * conversion to System.Numerics Vector2 for geometry work. Distance and interpolation use exact
 * double arithmetic when both points share a coordinate, and single-precision vector math
 * otherwise.
 */
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Represents a set of two floating-point numbers that define a point in PDF content.
	/// </summary>
	public readonly struct PdfPoint : IEquatable<PdfPoint>, IFormattable
	{
		public PdfPoint(double x, double y)
		{
			X = PdfNumber.Check(x);
			Y = PdfNumber.Check(y);
		}

		/// <summary>
		/// Gets the value of the X-coordinate of this point.
		/// </summary>
		public double X { get; }

		/// <summary>
		/// Gets the value of the Y-coordinate of this point.
		/// </summary>
		public double Y { get; }

		// Public methods

		public string ToString(string format, IFormatProvider formatProvider) =>
			$"<{X.ToString(format, formatProvider)} {Y.ToString(format, formatProvider)}>";

		public override string ToString() => ToString(null, null);

		/// <summary>
		/// Equality and hashing use the same comparer, so points that compare equal also give equal
		/// hash codes.
		/// </summary>
		public bool Equals(PdfPoint other) => EqualsWith(other, Comparers.Comparer2);

		internal bool EqualsWith(PdfPoint other, IEqualityComparer<double> comparer) => comparer.Equals(X, other.X) && comparer.Equals(Y, other.Y);

		public override bool Equals(object obj) => obj is PdfPoint other && Equals(other);

		public override int GetHashCode() => HashCode.Combine(Comparers.Comparer2.GetHashCode(X), Comparers.Comparer2.GetHashCode(Y));

		public static bool operator ==(PdfPoint first, PdfPoint second) => first.Equals(second);

		public static bool operator !=(PdfPoint first, PdfPoint second) => !(first == second);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfPoint Origin = new(0, 0), UnitX = new(1, 0), UnitY = new(0, 1), UnitDiagonal = new(1, 1);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal Vector2 ToVector2() => GeometryHelpers.CreateVector(X, Y);

		/// <summary>
		/// Subtracts the origin with Y reversed: point (5, 3) against origin (2, 10) gives (3, 7).
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal Vector2 ToOffsetVector2(PdfPoint origin) => GeometryHelpers.CreateVector(X - origin.X, origin.Y - Y);

		internal static double DistanceBetween(PdfPoint start, PdfPoint end)
		{
			// Axis-aligned points avoid the float Vector2 path; (0, 0) to (3, 4) shares neither
			// coordinate and yields length 5.
			if (start.X == end.X) return Math.Abs(end.Y - start.Y);
			if (start.Y == end.Y) return Math.Abs(end.X - start.X);
			return (end.ToVector2() - start.ToVector2()).Length();
		}

		internal static PdfPoint Interpolate(PdfPoint start, PdfPoint end, double ratio)
		{
			// A shared coordinate is kept exact; start (0, 0), end (10, 0), ratio 0.25 takes the
			// second case and returns (2.5, 0).
			if (start.X == end.X) return new(start.X, Interpolate(start.Y, end.Y, ratio));
			if (start.Y == end.Y) return new(Interpolate(start.X, end.X, ratio), start.Y);
			return PdfConversionExtensions.ToPdfPoint(start.ToVector2() * (1f - (float)ratio) + end.ToVector2() * (float)ratio);
		}

		/// <summary>
		/// Ratio 0 returns start and ratio 1 returns end; ratios outside 0..1 extrapolate.
		/// </summary>
		private static double Interpolate(double start, double end, double ratio) => start * (1 - ratio) + end * ratio;
	}
}
