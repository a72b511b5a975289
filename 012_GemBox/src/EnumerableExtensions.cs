/// <summary>
/// Static helpers for sequences, lists and dictionaries. Each helper walks its input in a single
/// forward pass. The IndexOf overload without a comparer passes the default equality comparer, and
/// MaxBy, MinBy and MaxEntryKey all route through SelectExtreme with a direction flag. Slice,
/// Empty, Single and AsEnumerable are lazy iterators, so their bodies run only as the caller
/// enumerates.
/// </summary>
internal static class EnumerableExtensions {
    /// <summary>
    /// Linear scan that returns the zero-based position of the first element the comparer deems
    /// equal, or -1 if none matches. It stops at the first match, so with duplicates the earliest
    /// position wins.
    /// </summary>
    public static int IndexOf<T>(System.Collections.Generic.IEnumerable<T> @enum, T item, System.Collections.Generic.IEqualityComparer<T> equalityComparer) {
        int index = 0;
        foreach (T t in @enum) {
            if (equalityComparer.Equals(t, item))
                return index;
            index++;
        }
        return -1;
    }

    public static int IndexOf<T>(System.Collections.Generic.IEnumerable<T> @enum, T item) {
        return IndexOf<T>(@enum, item, System.Collections.Generic.EqualityComparer<T>.Default);
    }

    /// <summary>
    /// Copies only as many elements as fit from arrayIndex onward and drops the rest instead of
    /// throwing. For example, five items into a length-4 array at index 2 fill slots 2 and 3 only.
    /// </summary>
    public static void CopyTo<T>(System.Collections.Generic.IEnumerable<T> @enum, T[] array, int arrayIndex) {
        int index = 0;
        foreach (T item in @enum) {
            if (arrayIndex + index >= array.Length)
                break;
            array[arrayIndex + index] = item;
            index++;
        }
    }

    /// <summary>
    /// Lazily yields up to count items starting at index, clipped at the end of the list. For
    /// example, index 3 and count 5 on a 6-item list yield items 3, 4 and 5. The list is read
    /// during enumeration, so later changes to it show up.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<T> Slice<T>(System.Collections.Generic.IList<T> list, int index, int count) {
        for (int i = 0; i < count && index + i < list.Count; i++)
            yield return list[index + i];
    }

    /// <summary>
    /// When mode is true it keeps the smallest projected value; when false, the largest. The first
    /// element seeds the result unconditionally, and defaultValue never takes part in a comparison.
    /// Returns false only for an empty sequence, leaving resultValue as defaultValue and resultItem
    /// as default(T).
    /// </summary>
    public static bool SelectExtreme<T, TValue>(bool mode, System.Collections.Generic.IEnumerable<T> @enum, System.Func<T, TValue> projection, TValue defaultValue, System.Collections.Generic.IComparer<TValue> valueComparer, out TValue resultValue, out T resultItem) {
        resultValue = defaultValue;
        resultItem = default(T);

        bool found = false;
        bool first = true;

        foreach (T item in @enum) {
            if (first) {
                resultValue = projection(item);
                resultItem = item;
                found = true;
                first = false;
            } else {
                TValue value = projection(item);
                int comparison = valueComparer.Compare(value, resultValue);

                // The comparison is strict, so on a tie the earlier item is kept.
                if ((mode && comparison < 0) ||
                    (!mode && comparison > 0)) {

                    resultValue = value;
                    resultItem = item;
                    found = true;
                }
            }
        }
        return found;
    }

    public static bool MaxBy<T, TValue>(System.Collections.Generic.IEnumerable<T> @enum, System.Func<T, TValue> projection, TValue defaultValue, out TValue maxValue, out T maxItem) where TValue : System.IComparable<TValue> {
        return SelectExtreme<T, TValue>(false, @enum, projection, defaultValue, System.Collections.Generic.Comparer<TValue>.Default, out maxValue, out maxItem);
    }

    /// <summary>
    /// Returns only the value, so on empty input the returned defaultValue cannot be told apart
    /// from a real maximum equal to it.
    /// </summary>
    public static TValue MaxBy<T, TValue>(System.Collections.Generic.IEnumerable<T> @enum, System.Func<T, TValue> projection, TValue defaultValue, System.Collections.Generic.IComparer<TValue> valueComparer) {
        TValue value; T item;
        SelectExtreme<T, TValue>(false, @enum, projection, defaultValue, valueComparer, out value, out item);
        return value;
    }

    public static TValue MinBy<T, TValue>(System.Collections.Generic.IEnumerable<T> @enum, System.Func<T, TValue> projection, TValue defaultValue, System.Collections.Generic.IComparer<TValue> valueComparer) {
        TValue value; T item;
        SelectExtreme<T, TValue>(true, @enum, projection, defaultValue, valueComparer, out value, out item);
        return value;
    }

    /// <summary>
    /// Returns the key of the entry with the largest value, with ties going to the first entry. On
    /// empty input the key is default(TKey) and maxValue is default(TValue).
    /// </summary>
    public static TKey MaxEntryKey<TKey, TValue>(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<TKey, TValue>> @enum, out TValue maxValue) where TValue : System.IComparable<TValue> {
        TValue value; System.Collections.Generic.KeyValuePair<TKey, TValue> item;
        SelectExtreme<System.Collections.Generic.KeyValuePair<TKey, TValue>, TValue>(false, @enum, p => p.Value, default(TValue), System.Collections.Generic.Comparer<TValue>.Default, out value, out item);
        maxValue = value;
        return item.Key;
    }

    public static System.Collections.Generic.IEnumerable<T> Empty<T>() {
        yield break;
    }

    public static System.Collections.Generic.IEnumerable<T> Single<T>(T item) {
        yield return item;
    }

    /// <summary>
    /// Uses the given key comparer, or the default one when it is null. With ignoreDuplicateKeys
    /// set, the first item for a key wins and valueProjection is skipped for later items. Without
    /// it, Dictionary.Add throws ArgumentException on a repeated key.
    /// </summary>
    public static System.Collections.Generic.Dictionary<TKey, TValue> ToDictionaryLenient<T, TKey, TValue>(System.Collections.Generic.IEnumerable<T> @enum, System.Func<T, TKey> keyProjection, System.Func<T, TValue> valueProjection, System.Collections.Generic.IEqualityComparer<TKey> keyEqualityComparer, bool ignoreDuplicateKeys) {
        var result = keyEqualityComparer == null
            ? new System.Collections.Generic.Dictionary<TKey, TValue>()
            : new System.Collections.Generic.Dictionary<TKey, TValue>(keyEqualityComparer);

        foreach (T item in @enum) {
            TKey key = keyProjection(item);
            if (!ignoreDuplicateKeys || !result.ContainsKey(key))
                result.Add(key, valueProjection(item));
        }
        return result;
    }

    /// <summary>
    /// For example, an existing 3 with count 2 stores 5, and a missing key stores 2.
    /// </summary>
    public static void IncrementCount<TKey>(System.Collections.Generic.IDictionary<TKey, int> dict, TKey key, int count) {
        int oldCount;
        if (dict.TryGetValue(key, out oldCount))
            dict[key] = oldCount + count;
        else
            dict.Add(key, count);
    }

    /// <summary>
    /// Continues from the enumerator's current position and does not dispose it. Because the
    /// enumerator is consumed, a second enumeration yields nothing more.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<T> AsEnumerable<T>(System.Collections.Generic.IEnumerator<T> enumerator) {
        while (enumerator.MoveNext())
            yield return enumerator.Current;
    }
}
