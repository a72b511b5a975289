/*
 * Compares arrays element by element; two nulls are equal, but a null and a non-null are not.
 */
using System;
using System.Collections.Generic;

internal sealed partial class ArrayEqualityComparer<T> : IEqualityComparer<T[]>
{
	public bool Equals(T[]? a, T[]? b)
	{
		if (a == null || b == null)
			return (a == b);
		return new ReadOnlySpan<T>(a).SequenceEqual(new ReadOnlySpan<T>(b), null);
	}
}
