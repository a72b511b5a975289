/*
 * Generic helpers that each walk a sequence once, for linear search, bounded copying and slicing,
 * min/max selection, dictionary building and counting. TryFindMin, MinBy, MaxBy and MinKeyByValue
 * all delegate to FindExtreme, which keeps the earliest item on ties and reports whether the
 * sequence had any items. No state is shared between calls.
 */
using System;
using System.Collections.Generic;

internal static class SequenceHelpers
{
	public static int IndexOf<T>(IEnumerable<T> source, T value)
	{
		return IndexOf(source, value, EqualityComparer<T>.Default);
	}

	/// <summary>
	/// Returns the zero-based position of the first match, or -1 when nothing matches or the source
	/// is empty; e.g. searching 7 in {3,7,7} returns 1.
	/// </summary>
	public static int IndexOf<T>(IEnumerable<T> source, T value, IEqualityComparer<T> comparer)
	{
		var index = 0;
		foreach (var item in source)
		{
			if (comparer.Equals(item, value))
				return index;
			index++;
		}
		return -1;
	}

	/// <summary>
	/// Copies items until the end of the array is reached and silently drops the rest instead of
	/// throwing; e.g. five items copied into a length-4 array at index 2 fill only slots 2 and 3.
	/// </summary>
	public static void CopyTo<T>(IEnumerable<T> source, T[] array, int arrayIndex)
	{
		var offset = 0;
		foreach (var item in source)
		{
			if (arrayIndex + offset >= array.Length)
				break;
			array[arrayIndex + offset] = item;
			offset++;
		}
	}

	/// <summary>
	/// Lazily yields up to length items from start and stops early at the end of the list, so a
	/// start at or beyond Count, or a length of zero or less, yields nothing.
	/// </summary>
	public static IEnumerable<T> Slice<T>(IList<T> source, int start, int length)
	{
		for (var offset = 0; offset < length && start + offset < source.Count; offset++)
		{
			yield return source[start + offset];
		}
	}

	/// <summary>
	/// The first item seeds result, and later values replace it only when strictly smaller (or
	/// larger), so the earliest item wins ties; e.g. the smallest of {4,2,2} keeps the item at
	/// index 1. With an empty source, result stays defaultValue, resultItem stays default, and
	/// false is returned.
	/// </summary>
	public static bool FindExtreme<T, TValue>(bool findSmallest, IEnumerable<T> source, Func<T, TValue> selector, TValue defaultValue, IComparer<TValue> comparer, out TValue result, out T resultItem)
	{
		result = defaultValue;
		resultItem = default;

		bool found = false;
		bool isFirst = true;
		foreach (var item in source)
		{
			if (isFirst)
			{
				result = selector(item);
				resultItem = item;
				found = true;
				isFirst = false;
			}
			else
			{
				var value = selector(item);
				int comparison = comparer.Compare(value, result);
				if ((findSmallest && comparison < 0) || (!findSmallest && comparison > 0))
				{
					result = value;
					resultItem = item;
				}
			}
		}
		return found;
	}

	public static bool TryFindMin<T, TValue>(IEnumerable<T> source, Func<T, TValue> selector, TValue defaultValue, out TValue result, out T resultItem) where TValue : IComparable<TValue>
	{
		return FindExtreme(true, source, selector, defaultValue, Comparer<TValue>.Default, out result, out resultItem);
	}

	public static TValue MinBy<T, TValue>(IEnumerable<T> source, Func<T, TValue> selector, TValue defaultValue, IComparer<TValue> comparer)
	{
		// The found flag is discarded, so an empty source makes this return defaultValue.
		FindExtreme(true, source, selector, defaultValue, comparer, out TValue result, out _);
		return result;
	}

	public static TValue MaxBy<T, TValue>(IEnumerable<T> source, Func<T, TValue> selector, TValue defaultValue, IComparer<TValue> comparer)
	{
		FindExtreme(false, source, selector, defaultValue, comparer, out TValue result, out _);
		return result;
	}

	public static TKey MinKeyByValue<TKey, TValue>(IEnumerable<KeyValuePair<TKey, TValue>> source, out TValue result) where TValue : IComparable<TValue>
	{
		// Passes default as the fallback, so an empty source returns the default key and leaves
		// result at default.
		FindExtreme(true, source, x => x.Value, default, Comparer<TValue>.Default, out result, out KeyValuePair<TKey, TValue> resultItem);
		return resultItem.Key;
	}

	public static IEnumerable<T> Empty<T>()
	{
		yield break;
	}

	public static IEnumerable<T> Single<T>(T value)
	{
		yield return value;
	}

	/// <summary>
	/// When ignoreDuplicates is true, the first item for each key is kept and later ones are
	/// skipped; when it is false, a repeated key makes Dictionary.Add throw. A null comparer falls
	/// back to the key type's default equality.
	/// </summary>
	public static Dictionary<TKey, TValue> ToDictionaryIgnoringDuplicates<T, TKey, TValue>(IEnumerable<T> source, Func<T, TKey> keySelector, Func<T, TValue> valueSelector, IEqualityComparer<TKey> comparer, bool ignoreDuplicates)
	{
		var dictionary = comparer == null ? new Dictionary<TKey, TValue>() : new Dictionary<TKey, TValue>(comparer);

		foreach (var item in source)
		{
			var key = keySelector(item);

			if (ignoreDuplicates && dictionary.ContainsKey(key))
				continue;

			dictionary.Add(key, valueSelector(item));
		}

		return dictionary;
	}

	/// <summary>
	/// Adds amount to an existing count, or stores amount as the starting count for a new key.
	/// </summary>
	public static void IncrementCount<TKey>(IDictionary<TKey, int> dictionary, TKey key, int amount)
	{
		if (dictionary.TryGetValue(key, out int count))
		{
			dictionary[key] = count + amount;
			return;
		}
		dictionary.Add(key, amount);
	}

	/// <summary>
	/// Continues from the enumerator's current position and never resets it, so a second
	/// enumeration resumes where the first one stopped.
	/// </summary>
	public static IEnumerable<T> FromEnumerator<T>(IEnumerator<T> enumerator)
	{
		while (enumerator.MoveNext())
		{
			yield return enumerator.Current;
		}
	}
}
