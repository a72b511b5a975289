/*
 * A list of value-type items compared element by element, with a shared empty instance built once
 * by the static constructor.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ValueListComparer< T > : ValueListBase< T > where T : struct, System.IEquatable< T >
{
	public ValueListComparer() : base()
	{
	}

	public ValueListComparer(System.Collections.Generic.IEnumerable< T > items) : base(items)
	{
	}

	static ValueListComparer()
	{
		Empty = CreateEmpty();
	}

	private static ValueListComparer< T > CreateEmpty()
	{
		var list = new ValueListComparer< T >(); list.SetItems(null); return list;
	}

	public bool Equals(ValueListComparer< T > other)
	{
		return EqualsCore(other);
	}

	protected override bool AreEqual(System.Collections.Generic.IList< T > left, System.Collections.Generic.IList< T > right)
	{
		return CollectionHelper.ListEquals(left, right);
	}

	protected override void AddItemsToHash(ref System.HashCode hash, System.Collections.Generic.IList< T > items)
	{
		// Element hashes are added in order, so lists with the same items in a different order
		// generally hash differently.
		for (int index = 0; index < items.Count; index++)
			hash.Add(items[index].GetHashCode());
	}
}
