using System;

/// <summary>
/// Represents a strongly typed list of value type elements which can be compared for equality and be used for check for equality.
/// </summary>
internal sealed partial class ValueListComparer<T> : SequenceComparerBase<T> where T : struct, IEquatable<T>
{
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="ValueListComparer{T}"/> class that is empty and has the default initial capacity.
	/// </summary>
	public ValueListComparer()
	: base()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ValueListComparer{T}"/> class
	/// that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
	/// </summary>
	public ValueListComparer(System.Collections.Generic.IEnumerable<T> collection)
	: base(collection)
	{
	}

	static ValueListComparer()
	{
		// Default2 is built once per closed generic type T, so each element type gets its own
		// shared default list.
		Default2 = CreateDefault();
	}

	#endregion

	#region Methods

	private static ValueListComparer<T> CreateDefault()
	{
		var list = new ValueListComparer<T>();
		// The shared default instance is given a null parent before it is published through
		// Default2.
		list.SetParent(null);
		return list;
	}

	/// <summary>
	/// Indicates whether the current <see cref="ValueListComparer{T}"/> object is equal to another <see cref="ValueListComparer{T}"/> object.
	/// </summary>
	/// <param name="other">A <see cref="ValueListComparer{T}"/> object to compare with the current <see cref="ValueListComparer{T}"/> object.</param>
	/// <returns><see langword="true"/> if the specified <see cref="ValueListComparer{T}"/> is equal to the current <see cref="ValueListComparer{T}"/>; otherwise, <see langword="false"/>.</returns>
	public new bool Equals(ValueListComparer<T> other)
	{
		// Casting to the base type picks the base Equals overload instead of calling this method
		// again, which would recurse forever.
		return Equals((SequenceComparerBase<T>)other);
	}

	/// <summary>
	/// Determines whether the specified lists are equivalent.
	/// </summary>
	/// <param name="collectionA">First list to compare.</param>
	/// <param name="collectionB">Second list to compare.</param>
	/// <returns><see langword="true"/> if the specified lists are equivalent; otherwise, <see langword="false"/>.</returns>
	protected override bool EqualsCore(System.Collections.Generic.IList<T> collectionA, System.Collections.Generic.IList<T> collectionB)
	{
		// Element comparison is delegated to ValueComparison, which works on value types through
		// IEquatable<T>.
		return ValueComparison.ValueCollectionEquals<T>(collectionA, collectionB);
	}

	/// <summary>
	/// Calculates hash code from the elements of the list.
	/// </summary>
	/// <param name="hash">Specified hash to which the calculated hash will be added.</param>
	/// <param name="collection">Specified collection for which to calculate the hash code.</param>
	protected override void CombineHashCodes(ref HashCode hash, System.Collections.Generic.IList<T> collection)
	{
		// Each element adds its own GetHashCode to the builder in list order, so two lists with
		// the same items in a different order can hash differently; an empty list adds nothing and
		// leaves the hash unchanged.
		foreach (var item in collection)
			hash.AddHash(item.GetHashCode());
	}

	#endregion
}
