/*
 * Holds one shared, read-only, empty collection per type T, built on an empty array.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

static class EmptyList<T>
{
	public static readonly ReadOnlyCollection<T> Empty = new ReadOnlyCollection<T>(GetItems());

	public static IList<T> GetItems()
	{
		return Array.Empty<T>();
	}
}
