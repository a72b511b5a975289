using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Provides a collection of static methods for working with collections.
/// </summary>
internal static class CollectionExtensions
{
	/// <summary>
	/// Gets copy of dictionary and adds new key/value pair to it.
	/// </summary>
	/// <returns>Dictionary</returns>
	public static IDictionary<TKey, TValue> WithEntry<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
	{
		// The source dictionary is left unchanged. The copy uses the default key comparer, not the
		// source's comparer, and an existing key is overwritten rather than rejected.
		return new Dictionary<TKey, TValue>(dictionary) { [key] = value };
	}

	/// <summary>
	/// Interns a value: the first instance added for a key is returned for every later equal key.
	/// </summary>
	public static TKeyValue GetOrAdd<TKeyValue>(this IDictionary<TKeyValue, TKeyValue> dictionary, TKeyValue key)
	{
		if (!dictionary.TryGetValue(key, out TKeyValue value))
		{
			dictionary.Add(key, value = key);
		}
		return value;
	}

	/// <summary>
	/// Moves item from one index to another while shifting other elements accordingly.
	/// </summary>
	/// <param name="list">this list</param>
	/// <param name="oldIndex">original item index</param>
	/// <param name="newIndex">target index for the item</param>
	public static void MoveItem<T>(this IList<T> list, int oldIndex, int newIndex)
	{
		// Shifts the elements between the two indexes by one place and then writes the saved item,
		// so the list length never changes. Example: moving index 0 to 2 in [a,b,c] gives [b,c,a].
		if (newIndex == oldIndex)
		{
			return;
		}
		T val = list[oldIndex];
		if (newIndex > oldIndex)
		{
			for (int i = oldIndex; i < newIndex; i++)
			{
				list[i] = list[i + 1];
			}
		}
		else
		{
			for (int i = oldIndex; i > newIndex; i--)
			{
				list[i] = list[i - 1];
			}
		}
		list[newIndex] = val;
	}

	/// <summary>
	/// Searches a range of elements in the sorted System.Collections.Generic.IList{T} of
	/// an element using the provided comparer and using a binary search algorithm.
	/// </summary>
	/// <typeparam name="T">The type of the elements of the list.</typeparam>
	/// <param name="list">
	/// The sorted System.Collections.Generic.IList{T} to be searched.
	/// </param>
	/// <param name="index">The starting index of the range to search.</param>
	/// <param name="length">The length of the range to search.</param>
	/// <param name="value">The object to search for.</param>
	/// <param name="comparer">
	/// The System.Collections.Generic.IComparer{T} implementation to use when comparing
	/// elements.
	/// </param>
	/// <returns>
	/// The index of the specified value in the specified range of list, if value is
	/// found. If value is not found and value is less than one or more elements in
	/// list, a negative number which is the bitwise complement of the index of the
	/// first element that is larger than value. If value is not found and value is
	/// greater than any of the elements in list, a negative number which is the bitwise
	/// complement of (the index of the last element plus 1).
	/// </returns>
	public static int BinarySearch<T>(this IList<T> list, int index, int length, T value, IComparer<T> comparer)
	{
		int i = index;
		int last = index + length - 1;
		while (i <= last)
		{
			// Computes the midpoint as i + (last - i) / 2 rather than (i + last) / 2, which avoids
			// overflow for large indexes.
			int mid = i + ((last - i) >> 1);
			int order = comparer.Compare(list[mid], value);
			if (order == 0)
			{
				return mid;
			}
			if (order < 0)
			{
				i = mid + 1;
			}
			else
			{
				last = mid - 1;
			}
		}
		// When the value is not found, i is the insertion point. Its complement is always
		// negative, even for index 0.
		return ~i;
	}

	/// <summary>
	/// Searches a range of elements in the sorted System.Collections.Generic.IList{T} of
	/// an element using the provided comparison and using a binary search algorithm.
	/// </summary>
	/// <typeparam name="T">The type of the elements of the list.</typeparam>
	/// <param name="list">
	/// The sorted System.Collections.Generic.IList{T} to be searched.
	/// </param>
	/// <param name="index">The starting index of the range to search.</param>
	/// <param name="length">The length of the range to search.</param>
	/// <param name="value">The object to search for.</param>
	/// <param name="comparer">
	/// The System.Comparison{T} to use when comparing elements.
	/// </param>
	/// <returns>
	/// The index of the specified value in the specified range of list, if value is
	/// found. If value is not found and value is less than one or more elements in
	/// list, a negative number which is the bitwise complement of the index of the
	/// first element that is larger than value. If value is not found and value is
	/// greater than any of the elements in list, a negative number which is the bitwise
	/// complement of (the index of the last element plus 1).
	/// </returns>
	public static int BinarySearch<T>(this IList<T> list, int index, int length, T value, Comparison<T> comparer)
	{
		int i = index;
		// A zero length makes last less than i, so the loop is skipped and the result is ~index.
		int last = index + length - 1;
		while (i <= last)
		{
			int mid = i + ((last - i) >> 1);
			int order = comparer(list[mid], value);
			if (order == 0)
			{
				return mid;
			}
			if (order < 0)
			{
				i = mid + 1;
			}
			else
			{
				last = mid - 1;
			}
		}
		return ~i;
	}

	/// <summary>
	/// Searches the sorted System.Collections.Generic.IList{T} for
	/// an element using the default comparer and using a binary search algorithm.
	/// </summary>
	/// <typeparam name="T">The type of the elements of the list.</typeparam>
	/// <param name="list">
	/// The sorted System.Collections.Generic.IList{T} to be searched.
	/// </param>
	/// <param name="value">The object to search for.</param>
	/// <returns>
	/// The index of the specified value in the specified range of list, if value is
	/// found. If value is not found and value is less than one or more elements in
	/// list, a negative number which is the bitwise complement of the index of the
	/// first element that is larger than value. If value is not found and value is
	/// greater than any of the elements in list, a negative number which is the bitwise
	/// complement of (the index of the last element plus 1).
	/// </returns>
	public static int BinarySearch<T>(this IList<T> list, T value)
	{
		// The list must be sorted by the default comparer, otherwise the result is unspecified.
		return list.BinarySearch(0, list.Count, value, Comparer<T>.Default);
	}

	/// <summary>
	/// Searches the sorted System.Collections.Generic.IList{T} for
	/// an element using the provided comparison and using a binary search algorithm.
	/// </summary>
	/// <typeparam name="T">The type of the elements of the list.</typeparam>
	/// <param name="list">
	/// The sorted System.Collections.Generic.IList{T} to be searched.
	/// </param>
	/// <param name="value">The object to search for.</param>
	/// <param name="comparer">The System.Comparison{T} to use when comparing elements.</param>
	/// <returns>
	/// The index of the specified value in the specified range of list, if value is
	/// found. If value is not found and value is less than one or more elements in
	/// list, a negative number which is the bitwise complement of the index of the
	/// first element that is larger than value. If value is not found and value is
	/// greater than any of the elements in list, a negative number which is the bitwise
	/// complement of (the index of the last element plus 1).
	/// </returns>
	public static int BinarySearch<T>(this IList<T> list, T value, Comparison<T> comparer)
	{
		return list.BinarySearch(0, list.Count, value, comparer);
	}

	/// <summary>
	/// Enumerates a range of elements in the IList{T}.
	/// </summary>
	/// <typeparam name="T">The type of the elements of the list.</typeparam>
	/// <param name="list">the list to be enumerated</param>
	/// <param name="index">the starting index of the range to enumerate</param>
	/// <param name="count">the number of items to enumerate</param>
	/// <returns>enumerator</returns>
	public static IEnumerable<T> Slice<T>(IList<T> list, int index, int count)
	{
		// Deferred: the indexes are read only during enumeration, so changes to the list in the
		// meantime are visible, and an out-of-range index throws at that point.
		for (int i = 0; i < count; i++)
		{
			yield return list[index + i];
		}
	}
}
