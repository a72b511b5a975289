/*
 * Binary search and conversion helpers for IList. One search form returns the match position or
 * the bitwise complement of the insertion point. The other returns a bool and reports the position
 * through an out parameter. Both assume the list is sorted by each element's comparison against
 * the sought value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;

static class ListExtensions
{
    public static int BinarySearch<T, V>(this IList<T> list, V value) where T : System.IComparable<V>
    {
        return BinarySearch(list, 0, list.Count, value);
    }

    /// <summary>
    /// Here count is a length, so high becomes the last index inclusive. Example: searching [2, 4,
    /// 6] for 5, middle 1 moves low to 2, then middle 2 moves high to 1, and the result is ~2,
    /// which is -3.
    /// </summary>
    public static int BinarySearch<T, V>(this IList<T> list, int start, int count, V value) where T : System.IComparable<V>
    {
        int low = start;
        int high = start + count - 1;
        while (low <= high)
        {
            // Halving the difference keeps low + high from overflowing.
            int middle = low + ((high - low) >> 1);
            int comparison = list[middle].CompareTo(value);
            if (comparison == 0)
            {
                return middle;
            }
            if (comparison < 0)
            {
                low = middle + 1;
            }
            else
            {
                high = middle - 1;
            }
        }
        return ~low;
    }

    internal static bool BinarySearch<T, TValue>(this IList<T> list, TValue value, out int index) where T : System.IComparable<TValue>
    {
        return BinarySearch(list, 0, list.Count - 1, value, out index);
    }

    /// <summary>
    /// In this overload high is an inclusive index. A null element counts as equal to a null value
    /// and as smaller than anything else, so the search moves right past it.
    /// </summary>
    internal static bool BinarySearch<T, TValue>(this IList<T> list, int low, int high, TValue value, out int index) where T : System.IComparable<TValue>
    {
        while (low <= high)
        {
            index = low + ((high - low) >> 1);
            int comparison;
            if (list[index] == null)
            {
                comparison = value == null ? 0 : -1;
            }
            else
            {
                comparison = list[index].CompareTo(value);
            }
            if (comparison == 0)
            {
                return true;
            }
            if (comparison < 0)
            {
                low = index + 1;
            }
            else
            {
                high = index - 1;
            }
        }
        // When nothing matches, index holds the insertion point.
        index = low;
        return false;
    }

    internal static TOutput[] ConvertToArray<T, TOutput>(this IList<T> list, Converter<T, TOutput> converter)
    {
        if (list.Count == 0)
        {
            // An empty list yields the shared empty array instead of a new allocation.
            return System.Array.Empty<TOutput>();
        }
        TOutput[] result = new TOutput[list.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = converter(list[i]);
        }
        return result;
    }

    internal static List<TOutput> ConvertToList<T, TOutput>(this IList<T> list, Converter<T, TOutput> converter)
    {
        List<TOutput> result = new List<TOutput>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            result.Add(converter(list[i]));
        }
        return result;
    }
}
