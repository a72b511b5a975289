/*
 * Array helpers for sorted lookups and slicing. One binary-search family takes a struct comparer
 * that reads elements by reference; it returns the match index or the complement of the insertion
 * point. The other family uses the element's own IComparable and returns a bool, with the index as
 * an out parameter. SortedDistinct builds a sorted array without duplicates, Reverse flips an
 * array in place or on a copy, and Slice wraps part of an array as a Span.
 */
using System;
using System.Linq;

internal static class ArrayExtensions
{
    public static int BinarySearch<T, TValue>(this T[] array, in TValue value, IStructComparer<T, TValue> comparer)
        where T : struct
        where TValue : struct => BinarySearch(array, 0, array.Length, value, comparer);

    public static int BinarySearch<T, TValue>(this T[] array, int index, int length, in TValue value,
        IStructComparer<T, TValue> comparer)
        where T : struct
        where TValue : struct
    {
        int min = index;
        // max is inclusive: index 2 with length 3 searches slots 2 to 4, and length 0 gives max
        // below min, so the search misses at once.
        int max = index + length - 1;
        while (min <= max)
        {
            int mid = min + ((max - min) >> 1);
            int compare = comparer.Compare(in array[mid], in value);
            if (compare == 0) return mid;

            if (compare < 0) min = mid + 1;
            else max = mid - 1;
        }

        // On a miss, min is the insertion point, returned complemented so it is negative. Looking
        // for 5 in {1, 3, 7} ends with min 2 and returns -3, and ~(-3) gives 2 back.
        return ~min;
    }

    /// <summary>
    /// Here hi is an inclusive bound, so the whole array is 0 to Length - 1. An empty array returns
    /// false with index 0.
    /// </summary>
    internal static bool BinarySearch<T, TValue>(this T[] array, TValue value, out int index)
        where T : struct, IComparable<TValue> => BinarySearch(array, 0, array.Length - 1, value, out index);

    internal static bool BinarySearch<T, TValue>(this T[] array, int lo, int hi, TValue value, out int index)
        where T : struct, IComparable<TValue>
    {
        while (lo <= hi)
        {
            index = lo + ((hi - lo) >> 1);
            int compare = array[index].CompareTo(value);
            if (compare == 0) return true;
            if (compare < 0) lo = index + 1;
            else hi = index - 1;
        }

        index = lo;
        return false;
    }

    internal static T[] SortedDistinct<T>(
        this T[] unsortedArray)
        where T : IComparable<T>
    {
        var sortedArray = new T[unsortedArray.Length];
        int j = 0;

        using (var enumerator = unsortedArray.OrderBy(item => item).GetEnumerator())
        {
            if (enumerator.MoveNext())
            {
                var e = enumerator.Current;
                sortedArray[j++] = e;

                while (enumerator.MoveNext())
                {
                    e = enumerator.Current;
                    // Only values strictly above the last kept one are stored, so equal items
                    // collapse. {3, 1, 3} sorts to {1, 3, 3} and keeps {1, 3}, and the resize
                    // below trims the unused slot.
                    if (sortedArray[j - 1].CompareTo(e) < 0) sortedArray[j++] = e;
                }
            }
        }

        if (j < sortedArray.Length) Array.Resize(ref sortedArray, j);

        return sortedArray;
    }

    public static T[] Reverse<T>(
        this T[] source, bool clone)
    {
        // Without clone, the caller's array is reversed in place and the same instance is
        // returned.
        if (clone) source = (T[])source.Clone();

        Array.Reverse(source);

        return source;
    }

    public static Span<T> Slice<T>(this T[] array, int offset) =>
        new Span<T>(array, offset, array.Length - offset);

    public static Span<T> Slice<T>(this T[] array, int offset, int count) =>
        new Span<T>(array, offset, count);
}
