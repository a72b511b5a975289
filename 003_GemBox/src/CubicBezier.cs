/*
 * Stores a cubic Bézier curve as four control points and evaluates it in Bernstein form at a
 * parameter t, along with its derivative and unit tangent. Equality compares all four points
 * exactly. Hashing feeds each point's X and Y through a private mixing struct, and ToString writes
 * the eight coordinates with separators taken from StringTable.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

internal struct CubicBezier : IEquatable<CubicBezier>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Vector2 Point0;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Vector2 Point1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Vector2 Point2;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Vector2 Point3;

	public CubicBezier(Vector2 point0, Vector2 point1, Vector2 point2, Vector2 point3)
	{
		Point0 = point0;
		Point1 = point1;
		Point2 = point2;
		Point3 = point3;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2 Evaluate(float t)
	{
		float inverse = 1f - t;
		float weight0 = inverse * inverse * inverse;
		float weight1 = 3f * inverse * inverse * t;
		float weight2 = 3f * inverse * t * t;
		float weight3 = t * t * t;
		return weight0 * Point0 + weight1 * Point1 + weight2 * Point2 + weight3 * Point3;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2 Derivative(float t)
	{
		float inverse = 1f - t;
		float weight0 = 3f * inverse * inverse;
		float weight1 = 6f * t * inverse;
		float weight2 = 3f * t * t;
		return weight0 * (Point1 - Point0) + weight1 * (Point2 - Point1) + weight2 * (Point3 - Point2);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Vector2 Tangent(float t)
	{
		return Vector2Utils.Normalize(Derivative(t));
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.GetLabel(-535621682));
		stringBuilder.Append(Vector2Utils.GetX(Point0).ToString(StringTable.GetLabel(-535621644), CultureInfo.InvariantCulture));
		stringBuilder.Append(StringTable.GetLabel(-535621664));
		stringBuilder.Append(Vector2Utils.GetY(Point0).ToString(StringTable.GetLabel(-535621644), CultureInfo.InvariantCulture));
		stringBuilder.Append(StringTable.GetLabel(-535621863));
		stringBuilder.Append(Vector2Utils.GetX(Point1).ToString(StringTable.GetLabel(-535621644), CultureInfo.InvariantCulture));
		stringBuilder.Append(StringTable.GetLabel(-535621664));
		stringBuilder.Append(Vector2Utils.GetY(Point1).ToString(StringTable.GetLabel(-535621644), CultureInfo.InvariantCulture));
		stringBuilder.Append(StringTable.GetLabel(-535621863));
		stringBuilder.Append(Vector2Utils.GetX(Point2).ToString(StringTable.GetLabel(-535621644), CultureInfo.InvariantCulture));
		stringBuilder.Append(StringTable.GetLabel(-535621664));
		stringBuilder.Append(Vector2Utils.GetY(Point2).ToString(StringTable.GetLabel(-535621644), CultureInfo.InvariantCulture));
		stringBuilder.Append(StringTable.GetLabel(-535621863));
		stringBuilder.Append(Vector2Utils.GetX(Point3).ToString(StringTable.GetLabel(-535621644), CultureInfo.InvariantCulture));
		stringBuilder.Append(StringTable.GetLabel(-535621664));
		stringBuilder.Append(Vector2Utils.GetY(Point3).ToString(StringTable.GetLabel(-535621644), CultureInfo.InvariantCulture));
		stringBuilder.Append(StringTable.GetLabel(-535621869));
		return stringBuilder.ToString();
	}

	public static bool operator ==(CubicBezier left, CubicBezier right)
	{
		return left.Equals(right);
	}

	public static bool operator !=(CubicBezier left, CubicBezier right)
	{
		return !left.Equals(right);
	}

	/// <summary>
	/// Checks the points in order and stops at the first mismatch; the comparison is exact, with no
	/// tolerance.
	/// </summary>
	public bool Equals(CubicBezier other)
	{
		if (Point0.Equals(other.Point0))
		{
			Vector2 point = Point1;
			if (point.Equals(other.Point1))
			{
				point = Point2;
				if (point.Equals(other.Point2))
				{
					point = Point3;
					return point.Equals(other.Point3);
				}
			}
		}
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is CubicBezier)
		{
			return Equals((CubicBezier)obj);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Hashes the eight coordinates in a fixed order, so swapping two control points normally
		// changes the result.
		HashCombiner combiner = default(HashCombiner);
		combiner.Combine(Point0.X.GetHashCode());
		combiner.Combine(Point0.Y.GetHashCode());
		combiner.Combine(Point1.X.GetHashCode());
		combiner.Combine(Point1.Y.GetHashCode());
		combiner.Combine(Point2.X.GetHashCode());
		combiner.Combine(Point2.Y.GetHashCode());
		combiner.Combine(Point3.X.GetHashCode());
		combiner.Combine(Point3.Y.GetHashCode());
		return combiner.Result();
	}

	/// <summary>
	/// A zero state means empty, so the first value starts from a fixed seed while later ones first
	/// multiply the running hash. A running hash that happens to return to 0 is reseeded the same
	/// way. Overflow wraps under the default unchecked arithmetic.
	/// </summary>
	private struct HashCombiner
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int hash;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Combine(int value)
		{
			int current = hash;
			if (current == 0)
			{
				current = 2119410281;
			}
			else
			{
				current *= -1521134295;
			}
			current += value;
			current += current << 10;
			current ^= current >> 6;
			hash = current;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int Result()
		{
			int current = hash;
			int mixed = current + (current << 3);
			int shifted = mixed ^ (mixed >> 11);
			return shifted + (shifted << 15);
		}
	}
}
