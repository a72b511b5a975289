/*
 * Immutable inclusive integer range with clamping, membership tests and value equality. The
 * constructor rejects a Min greater than Max unless exceptionOnSwap is false, in which case the
 * bounds are stored as given, not swapped.
 */
using System;

internal readonly struct IntRange : IEquatable<IntRange>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly int Min;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public readonly int Max;

	public IntRange(int minimum, int maximum, bool exceptionOnSwap = true)
	{
		if (exceptionOnSwap && minimum > maximum)
		{
			throw new ArgumentException("Maximum cannot be less than minimum.");
		}

		this.Min = minimum;
		this.Max = maximum;
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly IntRange ByteRange = new IntRange(byte.MinValue, byte.MaxValue);

	/// <summary>
	/// This is the difference of the bounds, not the count of values: ByteRange gives 255 although
	/// it holds 256 integers.
	/// </summary>
	public int GetSpan() => this.Max - this.Min;

	/// <summary>
	/// Both ends are inclusive; with ByteRange, 300 becomes 255 and -4 becomes 0.
	/// </summary>
	public int Clamp(int value) => value < this.Min ? this.Min : value > this.Max ? this.Max : value;

	public int Identity(int value) => value;

	public bool Contains(int value) => value >= this.Min && value <= this.Max;

	public bool Equals(IntRange other) => this.Min == other.Min && this.Max == other.Max;

	public override bool Equals(object? obj) => obj is IntRange other && this.Equals(other);

	public override int GetHashCode() => HashCode.Combine(this.Min.GetHashCode(), this.Max.GetHashCode());

	public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0}, {1}]", Min, Max);

	public static bool operator ==(IntRange left, IntRange right) => left.Equals(right);
	public static bool operator !=(IntRange left, IntRange right) => !left.Equals(right);
}
