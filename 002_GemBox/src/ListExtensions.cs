/*
 * Small helpers for lists and dictionaries: copying a dictionary with one entry set, get-or-add
 * for dictionaries keyed by their own values, moving a list item in place, binary search over a
 * sorted range, and a lazy slice. The searches return the complement of the insertion point when
 * the value is absent.
 */
using System;
using System.Collections.Generic;

internal static class ListExtensions
{
	public static IDictionary<TKey, TValue> WithEntry<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
	{
		// Copies into a new Dictionary that uses the default comparer, so the source is left
		// unchanged and a custom comparer on it is not carried over. The indexer overwrites an
		// existing key.
		return new Dictionary<TKey, TValue>(dictionary) { [key] = value };
	}

	public static TKeyValue GetOrAdd<TKeyValue>(this IDictionary<TKeyValue, TKeyValue> dictionary, TKeyValue key)
	{
		// Stores the key as its own value the first time, so every later equal key gets back that
		// first stored instance.
		if (!dictionary.TryGetValue(key, out var value))
			dictionary.Add(key, value = key);

		return value;
	}

	public static void MoveItem<T>(this IList<T> list, int fromIndex, int toIndex)
	{
		if (toIndex == fromIndex)
			return;

		// Items between the two indexes shift one step toward fromIndex. For [a,b,c,d] with 0→2, b
		// and c move left and a lands at index 2, giving [b,c,a,d].
		T item = list[fromIndex];

		if (toIndex > fromIndex)
		{
			for (int i = fromIndex; i < toIndex; i++)
				list[i] = list[i + 1];
		}
		else
		{
			for (int i = fromIndex; i > toIndex; i--)
				list[i] = list[i - 1];
		}

		list[toIndex] = item;
	}

	public static int BinarySearch<T>(this IList<T> list, int index, int count, T value, IComparer<T> comparer)
	{
		int low = index;
		int high = index + count - 1;

		// The range must be sorted by the same comparer. For duplicate values, any one of the
		// matching indexes may be returned.
		while (low <= high)
		{
			int middle = low + ((high - low) >> 1);
			int order = comparer.Compare(list[middle], value);

			if (order == 0)
				return middle;

			if (order < 0)
				low = middle + 1;
			else
				high = middle - 1;
		}

		// A negative result encodes the insertion point. Searching for 5 in [1,3,7] ends with
		// low=2, so it returns ~2 = -3.
		return ~low;
	}

	public static int BinarySearch<T>(this IList<T> list, int index, int count, T value, Comparison<T> comparison)
	{
		int low = index;
		int high = index + count - 1;

		while (low <= high)
		{
			int middle = low + ((high - low) >> 1);
			int order = comparison(list[middle], value);

			if (order == 0)
				return middle;

			if (order < 0)
				low = middle + 1;
			else
				high = middle - 1;
		}

		// Same contract as the IComparer overload: a miss returns the complement of the index
		// where the value would be inserted.
		return ~low;
	}

	public static int BinarySearch<T>(this IList<T> list, T value)
	{
		return BinarySearch(list, 0, list.Count, value, Comparer<T>.Default);
	}

	public static int BinarySearch<T>(this IList<T> list, T value, Comparison<T> comparison)
	{
		return BinarySearch(list, 0, list.Count, value, comparison);
	}

	public static IEnumerable<T> Slice<T>(IList<T> source, int start, int count)
	{
		// Indexes are checked only while enumerating, and a count of 0 yields nothing.
		for (int i = 0; i < count; i++)
			yield return source[start + i];
	}
}
