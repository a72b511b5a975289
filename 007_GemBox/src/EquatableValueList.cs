using System;
using System.Collections.Generic;

/// <summary>
/// A list of value items that can be compared with another list of the same kind by content.
/// </summary>
internal sealed class EquatableValueList<T> : ListBase<T> where T : struct, IEquatable<T>
{
	public EquatableValueList()
	{
	}

	public EquatableValueList(IEnumerable<T> items) : base(items)
	{
	}

	static EquatableValueList()
	{
		// Built once per closed generic type, so every EquatableValueList<T> for a given T shares
		// this single locked empty instance.
		EquatableValueList<T>.Empty = EquatableValueList<T>.CreateEmpty();
	}

	private static EquatableValueList<T> CreateEmpty()
	{
		EquatableValueList<T> list = new EquatableValueList<T>();
		// Locking it here keeps callers from adding items to the shared empty list.
		list.MakeReadOnly(null);
		return list;
	}

	public bool Equals(EquatableValueList<T> other)
	{
		return EqualsCore(other);
	}
}
