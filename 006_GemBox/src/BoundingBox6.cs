/*
 * Value type holding four distances ordered left, bottom, right and top, with checks for NaN,
 * negative or oversized values, field-by-field equality and hashing, formatting, negation and
 * scaling. Every helper, including HashInto, GetHashCode and ToString, works through the same four
 * values in that order.
 */
using System;
using System.Diagnostics;

internal struct BoundingBox6 : IEquatable<BoundingBox6>, IFormattable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double bottom;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double right;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double top;

	/// <summary>
	/// Sets all four sides to the same value, which CreateNaN uses to build a box that HasNaN
	/// reports as true.
	/// </summary>
	public BoundingBox6(double value) {
		left = value;
		bottom = value;
		right = value;
		top = value;
	}

	public BoundingBox6(double left, double bottom, double right, double top) {
		this.left = left;
		this.bottom = bottom;
		this.right = right;
		this.top = top;
	}

	public static BoundingBox6 CreateNaN() {
		return new BoundingBox6(double.NaN);
	}

	public readonly double GetLeft() {
		return left;
	}

	public void SetLeft(double value) {
		left = value;
	}

	public readonly double GetBottom() {
		return bottom;
	}

	public void SetBottom(double value) {
		bottom = value;
	}

	public readonly double GetRight() {
		return right;
	}

	public void SetRight(double value) {
		right = value;
	}

	public readonly double GetTop() {
		return top;
	}

	public void SetTop(double value) {
		top = value;
	}

	public bool HasNaN() {
		return double.IsNaN(GetLeft()) || double.IsNaN(GetBottom()) || double.IsNaN(GetRight()) || double.IsNaN(GetTop());
	}

	public bool IsOversized() {
		// Negative sides are clamped to zero before summing each axis. Left 0.6 and right 0.5 sum
		// to 1.1 and count as oversized, while left -0.3 and right 0.9 sum to 0.9 and do not.
		return Math.Max(GetLeft(), 0d) + Math.Max(GetRight(), 0d) >= 1d || Math.Max(GetBottom(), 0d) + Math.Max(GetTop(), 0d) >= 1d;
	}

	public bool HasNegative() {
		return GetLeft() < 0d || GetRight() < 0d || GetBottom() < 0d || GetTop() < 0d;
	}

	internal void HashInto(ref HashCombiner combiner) {
		// Adds the side hashes in the same order as GetHashCode, so both ways of hashing combine
		// the same inputs.
		combiner.Add(GetLeft().GetHashCode());
		combiner.Add(GetBottom().GetHashCode());
		combiner.Add(GetRight().GetHashCode());
		combiner.Add(GetTop().GetHashCode());
	}

	public override int GetHashCode() {
		return HashCombiner.Of(GetLeft().GetHashCode(), GetBottom().GetHashCode(), GetRight().GetHashCode(), GetTop().GetHashCode());
	}

	public bool Equals(BoundingBox6 other) {
		// Uses double ==, so a box containing NaN does not compare equal to another box with NaN
		// in the same places, not even to a copy of itself.
		return GetLeft() == other.GetLeft() && GetBottom() == other.GetBottom() && GetRight() == other.GetRight() && GetTop() == other.GetTop();
	}

	public override bool Equals(object obj) {
		if (obj is BoundingBox6 other)
			return Equals(other);

		return false;
	}

	public override string ToString() {
		return ToString(null, null);
	}

	public string ToString(string format, IFormatProvider provider) {
		// The separator is the provider's value from StringJoiner2.bowa followed by a resource
		// string. The four numbers are each formatted with the caller's format and provider.
		string separator = string.Concat(StringJoiner2.bowa(provider).ToString(), ResourceStrings.GetString(-1865220374));

		return ResourceStrings.GetString(-1865222408) + GetLeft().ToString(format, provider) + separator + GetBottom().ToString(format, provider) + separator + GetRight().ToString(format, provider) + separator + GetTop().ToString(format, provider) + ResourceStrings.GetString(-1865222878);
	}

	public static bool operator ==(BoundingBox6 first, BoundingBox6 second) {
		return first.Equals(second);
	}

	public static bool operator !=(BoundingBox6 first, BoundingBox6 second) {
		return !(first == second);
	}

	public static BoundingBox6 operator -(BoundingBox6 value) {
		// Negates each side independently.
		return new BoundingBox6(-value.GetLeft(), -value.GetBottom(), -value.GetRight(), -value.GetTop());
	}

	public static BoundingBox6 operator *(BoundingBox6 value, double factor) {
		// Scales all four sides by the same factor: a box of (1, 2, 3, 4) times 2 becomes (2, 4,
		// 6, 8).
		return new BoundingBox6(value.GetLeft() * factor, value.GetBottom() * factor, value.GetRight() * factor, value.GetTop() * factor);
	}
}
