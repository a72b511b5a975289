/*
 * Extension helpers for collections and lists: bulk appending that tolerates a null source, and
 * bounds-checked or predicate-based lookups that report failure through a bool rather than by
 * throwing.
 */
using System;
using System.Collections.Generic;

internal static class CollectionExtensions
{
	public static void AppendAll<T>(this ICollection<T> collection, IEnumerable<T>? items)
	{
		ArgumentGuards.RequireNotNull(collection, nameof(collection));

		// A null items sequence is a no-op, while a null collection has already been rejected by
		// the guard above.
		if (items == null)
			return;

		if (collection is List<T> list)
		{
			list.AddRange(items);
			return;
		}

		foreach (T item in items)
			collection.Add(item);
	}

	/// <summary>
	/// The null-conditional call yields null for a null list, and null is not true, so a null list
	/// and an out-of-range index both give defaultValue; for example, index 2 on a two-element list
	/// returns defaultValue.
	/// </summary>
	public static T GetOrDefault<T>(this IList<T> list, int index, T defaultValue) =>
		list?.TryGet(index, out T item) != true ? defaultValue : item;

	public static bool TryGet<T>(this IList<T>? list, int index, out T? item)
	{
		if (list == null || index < 0 || index >= list.Count)
		{
			item = default;
			return false;
		}

		item = list[index];
		return true;
	}

	public static bool TryGet<T>(this IList<T>? list, Func<T, bool>? predicate, out T? item)
	{
		item = default;
		if (list == null || predicate == null)
			return false;

		// Scans in list order and stops at the first element the predicate accepts, so later
		// matches are never reached.
		foreach (T x in list)
		{
			if (predicate(x))
			{
				item = x;
				return true;
			}
		}
		return false;
	}
}
