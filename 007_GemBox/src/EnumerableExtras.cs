/*
 * Small LINQ-style helpers over sequences, lists and dictionaries. The min and max helpers all go
 * through SelectExtreme, which scans once and reports whether any element existed. Iterator
 * helpers run lazily, only when enumerated.
 */
using System;
using System.Collections;
using System.Collections.Generic;

static class EnumerableExtras
{
	/// <summary>
	/// Returns the zero-based position of the first match, or -1 when none matches.
	/// </summary>
	public static int IndexOf<T>(this IEnumerable<T> source, T value, IEqualityComparer<T> comparer)
	{
		int count = 0;
		foreach (T item in source)
		{
			if (comparer.Equals(item, value))
			{
				return count;
			}
			count++;
		}
		return -1;
	}

	public static int IndexOf<T>(this IEnumerable<T> source, T value)
	{
		return source.IndexOf(value, EqualityComparer<T>.Default);
	}

	/// <summary>
	/// Stops silently once the array is full; remaining items are dropped without an exception.
	/// </summary>
	public static void CopyToArray<T>(this IEnumerable<T> source, T[] array, int arrayIndex)
	{
		int copied = 0;
		foreach (T item in source)
		{
			if (arrayIndex + copied >= array.Length)
			{
				break;
			}
			array[arrayIndex + copied] = item;
			copied++;
		}
	}

	/// <summary>
	/// Clamps to the end of the list, so start 3 and count 5 on a 5-item list yields two items.
	/// </summary>
	public static IEnumerable<T> Slice<T>(this IList<T> list, int start, int count)
	{
		int i;
		for (i = 0; i < count && start + i < list.Count; i++)
		{
			yield return list[start + i];
		}
	}

	/// <summary>
	/// The first element seeds the result and later ones replace it only on a strict improvement,
	/// so ties keep the earlier item: values 3, 7, 7 pick the first 7. An empty source returns
	/// false with defaultValue and default item.
	/// </summary>
	public static bool SelectExtreme<T, TValue>(bool pickSmallest, IEnumerable<T> source, Func<T, TValue> selector, TValue defaultValue, IComparer<TValue> comparer, out TValue value, out T item)
	{
		value = defaultValue;
		item = default(T);
		bool result = false;
		bool first = true;
		foreach (T current in source)
		{
			if (first)
			{
				value = selector(current);
				item = current;
				result = true;
				first = false;
				continue;
			}
			TValue candidate = selector(current);
			int comparison = comparer.Compare(candidate, value);
			if ((pickSmallest && comparison < 0) || (!pickSmallest && comparison > 0))
			{
				value = candidate;
				item = current;
				result = true;
			}
		}
		return result;
	}

	public static bool TryMaxBy<T, TValue>(this IEnumerable<T> source, Func<T, TValue> selector, TValue defaultValue, out TValue value, out T item) where TValue : IComparable<TValue>
	{
		return SelectExtreme(pickSmallest: false, source, selector, defaultValue, Comparer<TValue>.Default, out value, out item);
	}

	public static TValue MaxBy<T, TValue>(this IEnumerable<T> source, Func<T, TValue> selector, TValue defaultValue, IComparer<TValue> comparer)
	{
		SelectExtreme(pickSmallest: false, source, selector, defaultValue, comparer, out var value, out var _);
		return value;
	}

	public static TValue MinBy<T, TValue>(this IEnumerable<T> source, Func<T, TValue> selector, TValue defaultValue, IComparer<TValue> comparer)
	{
		SelectExtreme(pickSmallest: true, source, selector, defaultValue, comparer, out var value, out var _);
		return value;
	}

	/// <summary>
	/// For an empty source this returns the default key and default value.
	/// </summary>
	public static TKey MaxKey<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source, out TValue value) where TValue : IComparable<TValue>
	{
		SelectExtreme(pickSmallest: false, source, (KeyValuePair<TKey, TValue> pair) => pair.Value, default(TValue), Comparer<TValue>.Default, out var maxValue, out var maxPair);
		value = maxValue;
		return maxPair.Key;
	}

	public static IEnumerable<T> Empty<T>()
	{
		yield break;
	}

	public static IEnumerable<T> Single<T>(T value)
	{
		yield return value;
	}

	public static Dictionary<TKey, TValue> ToDictionary<T, TKey, TValue>(this IEnumerable<T> source, Func<T, TKey> keySelector, Func<T, TValue> valueSelector, IEqualityComparer<TKey> comparer, bool skipDuplicates)
	{
		Dictionary<TKey, TValue> dictionary = ((comparer != null) ? new Dictionary<TKey, TValue>(comparer) : new Dictionary<TKey, TValue>());
		foreach (T item in source)
		{
			TKey key = keySelector(item);
			// Without skipDuplicates a repeated key makes Add throw; with it the first value for a
			// key wins.
			if (!skipDuplicates || !dictionary.ContainsKey(key))
			{
				dictionary.Add(key, valueSelector(item));
			}
		}
		return dictionary;
	}

	public static void Increment<TKey>(this IDictionary<TKey, int> dictionary, TKey key, int amount)
	{
		// A missing key starts at amount, as if its count were zero.
		if (dictionary.TryGetValue(key, out var value))
		{
			dictionary[key] = value + amount;
		}
		else
		{
			dictionary.Add(key, amount);
		}
	}

	/// <summary>
	/// Consumes the enumerator from its current position; it is neither reset nor disposed here.
	/// </summary>
	public static IEnumerable<T> FromEnumerator<T>(this IEnumerator<T> enumerator)
	{
		while (enumerator.MoveNext())
		{
			yield return enumerator.Current;
		}
	}
}
