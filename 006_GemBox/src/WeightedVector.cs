/*
 * A readonly struct pairing a double array with a scale. It offers element-wise equality and
 * hashing, formatted text, a pairwise Widen step and scalar multiplication. The array is kept at
 * even length: an odd-length input is repeated once, so entries can be handled in even/odd pairs,
 * as Widen does. The default value has a null array and zero scale and counts as empty.
 * GetDimension, WithScale, equality and hashing all check for that null array. Multiplication
 * clones the array before scaling, while the public constructor, WithScale and a factor of 1 keep
 * the given array by reference.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Diagnostics;

using System.Text;

internal readonly struct WeightedVector : IEquatable<WeightedVector>, IFormattable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double[] values;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double scale;
	/// <summary>
	/// Requires a non-null array, because its Length is read first. An odd-length array is repeated
	/// into a new array, so [1, 2, 3] becomes [1, 2, 3, 1, 2, 3]. An even-length array is stored as
	/// given, without copying.
	/// </summary>
	public WeightedVector(double[] values, double scale) {
		if (values.Length % 2 != 0) {
			var doubled = new double[values.Length * 2];
			// The chained assignment writes each value into the first half and into the matching
			// slot of the second half.
			for (int i = 0; i < values.Length; i++)
				doubled[values.Length + i] = doubled[i] = values[i];
			values = doubled;
		}
		this.values = values;
		this.scale = scale;
	}
	/// <summary>
	/// Runs the public constructor first, which may repeat the array, then multiplies every stored
	/// entry in place and the scale by factor. Only operator * calls it, and it passes a clone, so
	/// the caller's array is untouched. For example, [1, 2] with scale 3 and factor 2 becomes [2,
	/// 4] with scale 6.
	/// </summary>
	private WeightedVector(double[] values, double scale, double factor) : this(values, scale) {
		for (int i = 0; i < this.values.Length; i++)
			this.values[i] = this.values[i] * factor;
		this.scale = GetScale() * factor;
	}
	public double GetScale() {
		return scale;
	}
	/// <summary>
	/// Counts stored entries, including any repeated half, and returns 0 for the default value's
	/// null array.
	/// </summary>
	public int GetDimension() {
		return values?.Length ?? 0;
	}
	/// <summary>
	/// Sums every stored entry, including the repeated half. An input of [1, 2, 3] is stored as six
	/// entries and totals 12, not 6.
	/// </summary>
	public double GetTotal() {
		return values.Sum();
	}
	/// <summary>
	/// Needs both no entries and a zero scale. A vector with no entries but scale 2 is not empty.
	/// </summary>
	public bool IsEmpty() {
		return GetDimension() == 0 && GetScale() == 0;
	}
	[System.Runtime.CompilerServices.IndexerName("Item")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public double this[int index] {
		// Indexes the stored array, so valid indices run over the repeated length. On the default
		// value the array is null.
		get {
			return values[index];
		}
	}
	/// <summary>
	/// Shares the existing array and changes only the scale. A null array becomes an empty one, so
	/// WithScale on the default value yields dimension 0.
	/// </summary>
	public WeightedVector WithScale(double newScale) {
		return new WeightedVector(values ?? Array.Empty<double>(), newScale);
	}
	/// <summary>
	/// Lowers each even-indexed entry by 1, not below 0, and raises the following odd-indexed entry
	/// by 1. For example, [3, 1, 0.5, 2] becomes [2, 2, 0, 3]. This relies on the even length the
	/// constructor keeps.
	/// </summary>
	public WeightedVector Widen() {
		if (IsEmpty())
			return this;
		// Works on a clone so the original vector, and any array it shares, keeps its values.
		var widened = (double[])values.Clone();
		for (int i = 0; i < widened.Length; i += 2) {
			widened[i] = Math.Max(widened[i] - 1, 0);
			widened[i + 1] = widened[i + 1] + 1;
		}
		return new WeightedVector(widened, GetScale());
	}
	/// <summary>
	/// Mixes in the scale and then each entry in order, which are the same inputs Equals compares,
	/// so equal vectors hash alike.
	/// </summary>
	public override int GetHashCode() {
		var combiner = new HashCombiner();
		combiner.Add(GetScale().GetHashCode());
		if (GetDimension() > 0)
			for (int i = 0; i < values.Length; i++)
				combiner.Add(values[i].GetHashCode());
		return combiner.ToHashCode();
	}
	/// <summary>
	/// Checks dimension and scale first, then entries one by one. The default value and a scale-0
	/// WithScale of it both have dimension 0 and scale 0, so they compare equal.
	/// </summary>
	public bool Equals(WeightedVector other) {
		int dimension = GetDimension();
		if (dimension != other.GetDimension() || GetScale() != other.GetScale())
			return false;
		if (dimension > 0)
			for (int i = 0; i < values.Length; i++)
				if (values[i] != other.values[i])
					return false;
		return true;
	}
	public override bool Equals(object obj) {
		if (obj is WeightedVector) {
			WeightedVector other = (WeightedVector)obj;
			return Equals(other);
		}
		return false;
	}
	public override string ToString() {
		return ToString(null, null);
	}
	/// <summary>
	/// Empty vectors return a fixed resource string. Otherwise the output is the entries in
	/// brackets, joined by the provider's list separator and a space, followed by a space and the
	/// scale. For example, [1, 2] with scale 3 prints as "[1&lt;sep&gt; 2] 3".
	/// </summary>
	public string ToString(string format, IFormatProvider provider) {
		if (IsEmpty())
			return ResourceStrings.GetString(-1864920534);
		int count = GetDimension();
		// Estimates about seven characters for each entry plus the scale. GetStringAndRelease at
		// the end returns the pooled builder.
		var builder = StringBuilderPool.Acquire((count + 1) * 7);
		char separator = StringJoiner2.GetListSeparator(provider);
		builder.Append('[');
		if (count > 0) {
			for (int i = 0; i < values.Length; i++)
				builder.Append(values[i].ToString(format, provider)).Append(separator).Append(' ');
			// Removes the separator and space left after the last entry. This runs only when at
			// least one entry was written.
			builder.Length -= 2;
		}
		builder.Append(']');
		// The scale is printed even when there are no entries, giving "[] 2" for no entries with
		// scale 2.
		builder.Append(' ').Append(GetScale().ToString(format, provider));
		return StringBuilderPool.GetStringAndRelease(builder);
	}
	public static bool operator ==(WeightedVector left, WeightedVector right) {
		return left.Equals(right);
	}
	public static bool operator !=(WeightedVector left, WeightedVector right) {
		return !(left == right);
	}
	/// <summary>
	/// A factor of 0 returns the default value, dropping both entries and scale. A factor of 1, or
	/// an empty vector, returns the same value, which still shares its array. Any other factor
	/// scales a clone through the private constructor.
	/// </summary>
	public static WeightedVector operator *(WeightedVector vector, double factor) {
		if (factor == 0)
			return default;
		if (factor != 1 && !vector.IsEmpty())
			return new WeightedVector((double[])vector.values.Clone(), vector.GetScale(), factor);
		return vector;
	}
	/// <summary>
	/// Delegates to the other overload, so the operands can come in either order with the same
	/// result.
	/// </summary>
	public static WeightedVector operator *(double factor, WeightedVector vector) {
		return vector * factor;
	}
}
