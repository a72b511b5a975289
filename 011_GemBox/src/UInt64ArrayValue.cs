/*
 * Wraps a non-null ulong array as a DataBase value of kind UInt64Array, with a color space that
 * defaults to Unknown. Two values are equal when the base parts are equal and the elements match
 * in the same order.
 */
using System;
using System.Diagnostics;

internal sealed class UInt64ArrayValue : DataBase, IEquatable<UInt64ArrayValue>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ulong[] values;

	public UInt64ArrayValue(ulong[] values) : this(values, ColorSpaceKind2.Unknown)
	{
	}

	public UInt64ArrayValue(ulong[] values, ColorSpaceKind2 colorSpace) : base(DataKind.UInt64Array, colorSpace)
	{
		// Null throws. The array is stored as given rather than copied, so later changes by the
		// caller show through.
		this.values = values ?? throw new ArgumentNullException(StringTable.GetString(-1060754356));
	}

	public ulong[] GetValues() => values;

	public override bool Equals(DataBase other)
	{
		var value = other as UInt64ArrayValue;
		return value != null && Equals(value);
	}

	public bool Equals(UInt64ArrayValue other)
	{
		if (other is null)
			return false;
		if (ReferenceEquals(this, other))
			return true;
		// Compares element by element, so arrays of different lengths are unequal.
		return base.Equals((DataBase)other) && GetValues().AsSpan().SequenceEqual(other.GetValues());
	}

	public override bool Equals(object obj)
	{
		var value = obj as UInt64ArrayValue;
		return value != null && Equals(value);
	}

	/// <summary>
	/// Hashes the array contents, so two equal values with different arrays hash the same.
	/// </summary>
	public override int GetHashCode()
	{
		var hash = new HashCode();
		hash.Add(GetDataKind());
		foreach (ulong value in GetValues())
			hash.Add(value);
		return hash.ToHashCode();
	}
}
