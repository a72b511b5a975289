/*
 * Binary-search and conversion helpers over IList<T>, whose elements compare against a search
 * value of another type. The two search families differ: one takes a start index and a length and
 * marks a miss with the complement of the insertion point, the other takes inclusive low and high
 * bounds and reports a miss through a bool, with the insertion point in the out index.
 */
using System;
using System.Collections.Generic;

internal static class ListExtensions {
    public static int BinarySearch<T, V>(this IList<T> list, V value) where T : IComparable<V> {
        return BinarySearch(list, 0, list.Count, value);
    }

    public static int BinarySearch<T, V>(this IList<T> list, int index, int length, V value) where T : IComparable<V> {
        int low = index;
        for (int high = index + length - 1; low <= high; ) {
            // Subtraction binds tighter than the shift, so this halves high - low and the sum
            // cannot overflow.
            int mid = low + (high - low >> 1);
            int comparison = list[mid].CompareTo(value);
            switch (comparison) {
                case 0:
                    return mid;
                case > 0:
                    high = mid - 1;
                    break;
                default:
                    low = mid + 1;
                    break;
            }
        }
        // A miss returns the bitwise complement of the insertion point: searching [1, 3, 5] for 4
        // ends with low 2 and returns -3.
        return ~low;
    }

    internal static bool BinarySearch<T, TValue>(this IList<T> list, TValue value, out int index) where T : IComparable<TValue> {
        return BinarySearch(list, 0, list.Count - 1, value, out index);
    }

    internal static bool BinarySearch<T, TValue>(this IList<T> list, int low, int high, TValue value, out int index) where T : IComparable<TValue> {
        while (low <= high) {
            index = low + (high - low >> 1);
            // A null element sorts before any non-null value and equals a null value.
            int comparison = ((list[index] != null) ? list[index].CompareTo(value) : ((!(value == null)) ? (-1) : 0));
            switch (comparison) {
                case 0:
                    return true;
                case <= 0:
                    low = index + 1;
                    continue;
                case > 0:
                    high = index - 1;
                    continue;
            }
        }
        // On a miss, index holds the insertion point, which is 2 for value 4 in [1, 3, 5].
        index = low;
        return false;
    }

    /// <summary>
    /// An empty list yields the shared Array.Empty instance rather than a new array.
    /// </summary>
    internal static TOutput[] ConvertToArray<TInput, TOutput>(this IList<TInput> list, Converter<TInput, TOutput> converter) {
        if (list.Count == 0) {
            return Array.Empty<TOutput>();
        }
        var array = new TOutput[list.Count];
        for (int i = 0; i < array.Length; i++) {
            array[i] = converter(list[i]);
        }
        return array;
    }

    internal static List<TOutput> ConvertToList<TInput, TOutput>(this IList<TInput> list, Converter<TInput, TOutput> converter) {
        List<TOutput> result = new List<TOutput>(list.Count);
        for (int i = 0; i < list.Count; i++) {
            result.Add(converter(list[i]));
        }
        return result;
    }
}
