/*
 * A mutable pair of ints with value equality on both fields, a hash combined from both through
 * HashCombiner, and text that wraps the two numbers in a fixed prefix, separator and suffix taken
 * from resource strings.
 */
using System;
using System.Numerics;
using System.Diagnostics;

using System.Text;

/// <summary>
/// Because this is a struct, a setter changes only the copy it is called on. Changing a field after
/// the pair has been used as a dictionary or hash-set key changes its hash, so the key is no longer
/// found.
/// </summary>
internal struct IntPair2 : IEquatable<IntPair2>, IFormattable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int first;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int second;
	public IntPair2(int first, int second) {
		this.first = first;
		this.second = second;
	}
	public int GetFirst() {
		return first;
	}
	public void SetFirst(int value) {
		first = value;
	}
	public int GetSecond() {
		return second;
	}
	public void SetSecond(int value) {
		second = value;
	}
	/// <summary>
	/// Uses the same two fields as Equals, so equal pairs always hash alike.
	/// </summary>
	public override int GetHashCode() {
		return HashCombiner.Combine(first, second);
	}
	public bool Equals(IntPair2 other) {
		return first == other.first && second == other.second;
	}
	public override bool Equals(object obj) {
		if (obj is IntPair2) {
			IntPair2 other = (IntPair2)obj;
			return Equals(other);
		}
		return false;
	}
	public override string ToString() {
		return ToString(null, null);
	}
	/// <summary>
	/// Applies format and provider to each int on its own. A null format gives general formatting
	/// and a null provider uses the current culture. For (3, -4) the result is prefix, "3",
	/// separator, "-4", suffix.
	/// </summary>
	public string ToString(string format, IFormatProvider provider) {
		return ResourceStrings.GetString(-1864925226) + first.ToString(format, provider) + ResourceStrings.GetString(-1865260538) + second.ToString(format, provider) + ResourceStrings.GetString(-1865225910);
	}
	/// <summary>
	/// Compares the fields directly, which gives the same answer as Equals.
	/// </summary>
	public static bool operator ==(IntPair2 left, IntPair2 right) {
		return left.first == right.first && left.second == right.second;
	}
	public static bool operator !=(IntPair2 left, IntPair2 right) {
		return !(left == right);
	}
}
