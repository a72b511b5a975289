/*
 * Builds one shared empty set per element type when the type is first used, and passes equality
 * checks to the base class comparison.
 */
using System;
using System.Collections.Generic;

internal sealed class ValueSet<T> : ValueSetBase<T>

	where T : struct, IEquatable<T>
{
	/// <summary>
	/// Runs once for each closed type T, so every element type gets its own empty instance.
	/// </summary>
	static ValueSet()
	{
		emptyInternalHashSet = CreateEmptyHashSet();
	}

	public ValueSet()
	{
	}


	public ValueSet(IEnumerable<T> collection) : base(collection)
	{
	}


	private static ValueSet<T> CreateEmptyHashSet()
	{
		var emptyHashSet = new ValueSet<T>();
		emptyHashSet.Initialize(null);

		return emptyHashSet;
	}


	public bool Equals(ValueSet<T> other)
	{
		return EqualsInternal(other);
	}
}
