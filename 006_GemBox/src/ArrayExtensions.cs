/*
 * Array helpers for binary search, sorting with deduplication, reversal and span slicing. The
 * first pair of BinarySearch overloads searches the half-open range [index, index+count) with a
 * caller-supplied comparer. On a miss it returns the bitwise complement of the insertion point.
 * The second pair searches the inclusive range [low, high] through the elements'
 * IComparable<TValue> and returns a bool, with the position in an out parameter. Every search
 * assumes the array is already sorted in the order its comparison implies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class ArrayExtensions
{
    public static int BinarySearch<T, V>(this T[] array, in V item, cw<T, V> comparer)
        where T : struct
        where V : struct
    {
        return array.BinarySearch(0, array.Length, item, comparer);
    }

    public static int BinarySearch<T, V>(this T[] array, int index, int count, in V item, cw<T, V> comparer)
        where T : struct
        where V : struct
    {
        // endIndex is inclusive, so a count of 0 gives endIndex = index - 1, the loop never runs,
        // and ~index is returned.
        int startIndex = index, endIndex = index + count - 1;
        while (startIndex <= endIndex)
        {
            // The midpoint is taken as an offset from startIndex, so startIndex + endIndex is
            // never formed and cannot overflow int.
            int newIndex = startIndex + ((endIndex - startIndex) >> 1);

            int result = comparer.Compare(array[newIndex], item);
            if (result == 0)
            {
                return newIndex;
            }

            if (result < 0)
            {
                startIndex = newIndex + 1;
            }
            else
            {
                endIndex = newIndex - 1;
            }
        }

        // On a miss the result is negative: searching 5 in {1, 3, 7} ends with startIndex 2 and
        // returns -3, and ~(-3) gives back 2 as the insertion point.
        return ~startIndex;
    }

    internal static bool BinarySearch<T, TValue>(this T[] array, TValue value, out int insertIndex)
        where T : struct, IComparable<TValue>
    {
        // high is inclusive, hence Length - 1. An empty array gives high -1, so the result is
        // false with insertIndex 0.
        return array.BinarySearch(0, array.Length - 1, value, out insertIndex);
    }

    internal static bool BinarySearch<T, TValue>(this T[] array, int low, int high, TValue value, out int insertIndex)
        where T : struct, IComparable<TValue>
    {
        while (low <= high)
        {
            insertIndex = low + ((high - low) >> 1);

            int comparisonResult = array[insertIndex].CompareTo(value);
            if (comparisonResult == 0)
            {
                return true;
            }
            if (comparisonResult < 0)
            {
                low = insertIndex + 1;
            }
            else
            {
                high = insertIndex - 1;
            }
        }

        // On a miss, low is the position where value would keep the order. On a hit, insertIndex
        // already holds the matching position.
        insertIndex = low;
        return false;
    }

    internal static T[] SortUnique<T>(this T[] array)
        where T : IComparable<T>
    {
        T[] deduplicatedArray = new T[array.Length];
        int deduplicatedArrayCount = 0;

        using IEnumerator<T> iterator = array.OrderBy(x => x).GetEnumerator();

        if (iterator.MoveNext())
        {
            // sorted and deduplicated array element this array element is compared to
            T tmp = iterator.Current;

            deduplicatedArray[deduplicatedArrayCount++] = tmp;

            while (iterator.MoveNext())
            {
                tmp = iterator.Current;

                // The input is sorted, so an element that does not compare greater than the last
                // kept one equals it and is skipped. Only the first of each run of equal elements
                // is kept.
                if (deduplicatedArray[deduplicatedArrayCount - 1].CompareTo(tmp) < 0)
                {
                    deduplicatedArray[deduplicatedArrayCount++] = tmp;
                }
            }
        }

        // resize array if there were duplicates
        if (deduplicatedArrayCount < deduplicatedArray.Length)
        {
            // Shrinks the result to the number of kept elements. An empty input yields a new
            // zero-length array.
            Array.Resize(ref deduplicatedArray, deduplicatedArrayCount);
        }

        return deduplicatedArray;
    }

    public static T[] Reversed<T>(this T[] array, bool cloneArray)
    {
        if (cloneArray)
        {
            // Without cloneArray, the caller's array is reversed in place and the same instance is
            // returned.
            array = (T[])array.Clone();
        }

        Array.Reverse(array);

        return array;
    }

    public static Span<T> Slice<T>(this T[] array, int start)
    {
        // The span runs from start to the end of the array. A start beyond Length makes the Span
        // constructor throw.
        return new(array, start, array.Length - start);
    }

    public static Span<T> Slice<T>(this T[] array, int start, int length)
    {
        return new(array, start, length);
    }
}
