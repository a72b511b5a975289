/// <summary>
/// Array helpers: two binary searches over sorted struct arrays, a sorted copy with duplicates
/// removed, reversal with an optional copy, and span slicing. Both searches expect ascending order
/// under the comparer or CompareTo. On a miss, the int version returns the bitwise complement of
/// the insertion point, and the bool version returns false with the insertion point in index.
/// </summary>
internal static class BinarySearcher {
    public static int BinarySearch<T, V>(this T[] array, in V value, IStructComparer<T, V> comparer) where T : struct where V : struct {
        return BinarySearch(array, 0, array.Length, value, comparer);
    }

    public static int BinarySearch<T, V>(this T[] array, int start, int length, in V value, IStructComparer<T, V> comparer) where T : struct where V : struct {
        int low = start;
        int high = start + length - 1;
        while (low <= high) {
            // Taking the midpoint from the difference avoids the int overflow that low + high
            // could hit on very large ranges.
            int middle = low + ((high - low) >> 1);
            int comparison = comparer.Compare(array[middle], value);
            if (comparison == 0) {
                return middle;
            }

            if (comparison < 0) {
                low = middle + 1;
            }
            else {
                high = middle - 1;
            }
        }

        // A miss gives a negative result, and ~result recovers the insertion point. Searching 5 in
        // {1, 3, 7} ends with low 2 and returns ~2 = -3.
        return ~low;
    }

    internal static bool BinarySearch<T, TValue>(this T[] array, TValue value, out int index) where T : struct, System.IComparable<TValue> {
        // high is inclusive here, so Length - 1 is passed. For an empty array the loop is skipped
        // and index is 0.
        return BinarySearch(array, 0, array.Length - 1, value, out index);
    }

    internal static bool BinarySearch<T, TValue>(this T[] array, int low, int high, TValue value, out int index) where T : struct, System.IComparable<TValue> {
        while (low <= high) {
            index = low + ((high - low) >> 1);
            int comparison = array[index].CompareTo(value);
            if (comparison == 0) {
                return true;
            }

            if (comparison < 0) {
                low = index + 1;
            }
            else {
                high = index - 1;
            }
        }

        index = low;
        return false;
    }

    /// <summary>
    /// Sorts through OrderBy and keeps an item only when it is strictly greater than the last kept
    /// one, so equal items collapse into one. An empty input gives an empty array.
    /// </summary>
    internal static T[] Distinct<T>(this T[] array) where T : System.IComparable<T> {
        T[] result = new T[array.Length];
        int count = 0;
        using System.Collections.Generic.IEnumerator<T> enumerator = System.Linq.Enumerable.OrderBy(array, item => item).GetEnumerator();
        if (enumerator.MoveNext()) {
            T current = enumerator.Current;
            result[count++] = current;
            while (enumerator.MoveNext()) {
                current = enumerator.Current;
                if (result[count - 1].CompareTo(current) < 0) {
                    result[count++] = current;
                }
            }
        }

        if (count < result.Length) {
            System.Array.Resize(ref result, count);
        }

        return result;
    }

    /// <summary>
    /// When copy is false, the caller's own array is reversed and returned.
    /// </summary>
    public static T[] ReverseOptionally<T>(this T[] array, bool copy) {
        if (copy) {
            array = (T[])array.Clone();
        }

        System.Array.Reverse(array);
        return array;
    }

    public static System.Span<T> SliceSpan<T>(this T[] array, int start) {
        return new System.Span<T>(array, start, array.Length - start);
    }

    public static System.Span<T> SliceSpan<T>(this T[] array, int start, int length) {
        return new System.Span<T>(array, start, length);
    }
}
