/*
 * An equatable sequence of value-type elements. It has a shared Empty instance built once in the
 * static constructor, element-wise equality through SequenceHelpers, and an order-sensitive hash.
 */
using System.Collections.Generic;

#nullable enable

internal sealed partial class ValueSequence<T> : SequenceBase<T>
	where T : struct, System.IEquatable<T>
{
	public ValueSequence()
	{
	}

	public ValueSequence(IEnumerable<T> c) : base(c)
	{
	}

	static ValueSequence()
	{
		Empty = CreateEmpty();
	}

	private static ValueSequence<T> CreateEmpty()
	{
		ValueSequence<T> sequence = new ValueSequence<T>();
		sequence.__n8823f9f2848c2865c21fa8ff(null);

		return sequence;
	}

	public bool Equals(ValueSequence<T> other)
	{
		return sqy(other);
	}

	protected override bool ElementsEqual(IList<T> c, IList<T> n)
	{
		return SequenceHelpers.acel<T>(c, n);
	}

	/// <summary>
	/// Adds each element's hash in index order, so the same elements in a different order usually
	/// give a different hash.
	/// </summary>
	protected override void AddElementsToHash(ref System.HashCode c, IList<T> n)
	{
		for (int ro = 0; ro < n.Count; ro++)
		{
			c.Add<int>(n[ro].GetHashCode());
		}
	}
}
