/*
 * Sorts float keys ascending in place, optionally applying every key swap to one or two parallel
 * spans so each item stays beside its key. Each public entry returns at once for fewer than two
 * keys and does a single compare-and-swap for two. The keys-only and two-span paths run a
 * recursive partition sort with the first element as pivot and no depth limit. The one-span path
 * uses PairedIntroSorter, which takes a median-of-three pivot, sorts parts of sixteen or fewer by
 * insertion sort and falls back to heap sort once its depth budget runs out.
 */
using System;
using System.Runtime.CompilerServices;

internal static class SpanSorter
{

    #region float

    public static void SortSpecial(Span<float> keys)
    {
        if (keys.Length < 2)
            return;

        if (keys.Length == 2)
        {
            if (keys[0] > keys[1])
                Swap(ref keys[0], ref keys[1]);

            return;
        }

        IntroSort(ref keys[0], 0, keys.Length - 1);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Swap(ref float first, ref float second)
    {
        float temp = first;
        first = second;
        second = temp;
    }

    /// <summary>
    /// After Partition every key in lo..p is at most every key in p+1..hi, so index p belongs to
    /// the left call.
    /// </summary>
    static void IntroSort(ref float keys, int lo, int hi)
    {
        if (lo < hi)
        {
            int p = Partition(ref keys, lo, hi);
            IntroSort(ref keys, lo, p);
            IntroSort(ref keys, p + 1, hi);
        }
    }

    /// <summary>
    /// keys[lo] is the pivot; i stops at the first key not below it and j at the first key not
    /// above it, and the i &lt; hi and j &gt; lo checks keep both inside the range. Example on 3,
    /// 1, 2: i stops at 0 and j at 2, and the swap gives 2, 1, 3; then i stops at 2 and j at 1, so
    /// 1 is returned, splitting 0..1 from 2..2.
    /// </summary>
    static int Partition(ref float keys, int lo, int hi)
    {
        float pivot = Unsafe.Add(ref keys, lo);
        int i = lo - 1;
        int j = hi + 1;

        while (true)
        {
            while (Unsafe.Add(ref keys, ++i) < pivot && i < hi) ;
            while (Unsafe.Add(ref keys, --j) > pivot && j > lo) ;
            if (i >= j)
                return j;
            Swap(ref Unsafe.Add(ref keys, i), ref Unsafe.Add(ref keys, j));
        }
    }

    #endregion

    #region float-T2 - custom

    public static void SortSpecial<T1, T2>(Span<float> keys, Span<T1> items1, Span<T2> items2)
    {
        // Length checks come before the size check, so even empty spans of unequal length throw.
        if (keys.Length != items1.Length)
            throw new Exception(StringResources.GetString(1104335241));

        if (keys.Length != items2.Length)
            throw new Exception(StringResources.GetString(1104335241));

        if (keys.Length < 2)
            return;

        if (keys.Length == 2)
        {
            if (keys[0] > keys[1])
            {
                Swap(ref keys[0], ref keys[1]);
                Swap(ref items1[0], ref items1[1]);
                Swap(ref items2[0], ref items2[1]);
            }

            return;
        }

        // Only refs to element 0 are passed; Unsafe.Add with the same offset then addresses
        // matching elements in keys, items1 and items2.
        IntroSort(ref keys[0], 0, keys.Length - 1, ref items1[0], ref items2[0]);
	}

        static void IntroSort<T1, T2>(ref float keys, int lo, int hi, ref T1 items1, ref T2 items2)
        {
            if (lo < hi)
            {
                int p = Partition<T1, T2>(ref keys, lo, hi, ref items1, ref items2);
                IntroSort<T1, T2>(ref keys, lo, p, ref items1, ref items2);
                IntroSort<T1, T2>(ref keys, p + 1, hi, ref items1, ref items2);
            }
        }

        static int Partition<T1, T2>(ref float keys, int lo, int hi, ref T1 items1, ref T2 items2)
        {
            float pivot = Unsafe.Add(ref keys, lo);
            int i = lo - 1;
            int j = hi + 1;

            while (true)
            {
                while (Unsafe.Add(ref keys, ++i) < pivot && i < hi) ;
                while (Unsafe.Add(ref keys, --j) > pivot && j > lo) ;
                if (i >= j)
                    return j;
                Swap(ref Unsafe.Add(ref keys, i), ref Unsafe.Add(ref keys, j));
                Swap(ref Unsafe.Add(ref items1, i), ref Unsafe.Add(ref items1, j));
                Swap(ref Unsafe.Add(ref items2, i), ref Unsafe.Add(ref items2, j));
            }
        }

        #endregion

        #region float-T - introspective (modified)

        public static void SortSpecial<T>(Span<float> keys, Span<T> items)
        {
            if (keys.Length != items.Length)
                throw new Exception(StringResources.GetString(1104335241));

            if (keys.Length < 2)
                return;

            if (keys.Length == 2)
            {
                if (keys[0] > keys[1])
                {
                    Swap(ref keys[0], ref keys[1]);
                    Swap(ref items[0], ref items[1]);
                }

                return;
            }

            PairedIntroSorter<T>.Sort(keys, items);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void Swap<T>(ref T first, ref T second)
        {
            T temp = first;
            first = second;
            second = temp;
        }

        private static class PairedIntroSorter<T1>
        {
            public static void Sort(Span<float> keys, Span<T1> items)
            {
                IntroSort3(keys, items);
            }

            private static void SwapIfGreater(Span<float> keys, Span<T1> items, int i, int j)
            {
                if (keys[i] > keys[j])
                {
                    float key = keys[i];
                    keys[i] = keys[j];
                    keys[j] = key;

                    T1 item = items[i];
                    items[i] = items[j];
                    items[j] = item;
                }
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            private static void Swap(Span<float> keys, Span<T1> items, int i, int j)
            {
                float key = keys[i];
                keys[i] = keys[j];
                keys[j] = key;

                T1 item = items[i];
                items[i] = items[j];
                items[j] = item;
            }

            private static void IntroSort3(Span<float> keys, Span<T1> items)
            {
                // The depth budget is twice one more than SpanExtensions.Log2Floor of the length.
                if (keys.Length > 1)
                    IntroSort3(keys, items, 2 * (SpanExtensions.Log2Floor((uint) keys.Length) + 1));
            }

            private static void IntroSort3(Span<float> keys, Span<T1> items, int maxDepth)
            {
                int n = keys.Length;
                // The loop recurses into the part right of the pivot and keeps sorting the left
                // part in place by shrinking n, so each partition makes only one recursive call.
                while (n > 1)
                {
                    if (n <= 16)
                    {
                        if (n == 2)
                        {
                            SwapIfGreater(keys, items, 0, 1);
                            return;
                        }
                    
                        if (n == 3)
                        {
                            SwapIfGreater(keys, items, 0, 1);
                            SwapIfGreater(keys, items, 0, 2);
                            SwapIfGreater(keys, items, 1, 2);
                            return;
                        }
                        
                        InsertionSort3(keys[..n], items[..n]);
                        return;
                    }

                    if (maxDepth == 0)
                    {
                        HeapSort3(keys[..n], items[..n]);
                        return;
                    }
                    maxDepth--;

                    int p = Partition3(keys[..n], items[..n]);
                    int p1 = p + 1;
                    // The pivot at p is already in its final place, so it is left out of both
                    // parts.
                    IntroSort3(keys.Slice(p1, n - p1), items.Slice(p1, n - p1), maxDepth);
                    n = p;
                }
            }

            private static int Partition3(Span<float> keys, Span<T1> items)
            {
                // After the three compare-swaps keys[0] <= keys[mid] <= keys[s]. The pivot is
                // parked at s - 1, so keys[0] stops the j scan and the parked pivot stops the i
                // scan without bounds checks. Example: for 17 keys s is 16, mid is 8 and the pivot
                // moves to 15.
                int s = keys.Length - 1;
                
                int mid = s >> 1;
                SwapIfGreater(keys, items, 0, mid);
                SwapIfGreater(keys, items, 0, s);
                SwapIfGreater(keys, items, mid, s);
                float pivot = keys[mid];

                Swap(keys, items, mid, s - 1);
                int i = 0, j = s - 1;
                while (i < j)
                {
                    while(keys[++i] < pivot);
                    while((pivot < keys[--j]));
                    if (i >= j) break;
                    Swap(keys, items, i, j);
                }

                // Moves the pivot to where the scans met, which is the index returned.
                if (i != s - 1)
                    Swap(keys, items, i, s - 1);
                
                return i;
            }

            /// <summary>
            /// Uses one-based heap positions, with position k stored at index k - 1. It builds a
            /// max-heap from n/2 down, then swaps the root behind the shrinking heap and sifts the
            /// new root down.
            /// </summary>
            private static void HeapSort3(Span<float> keys, Span<T1> items)
            {
                int n = keys.Length;
                for (int i = n >> 1; i >= 1; i--)
                    DownHeap3(keys, items, i, n, 0);

                for (int i = n; i > 1; i--)
                {
                    Swap(keys, items, 0, i - 1);
                    DownHeap3(keys, items, 1, i - 1, 0);
                }
            }

            /// <summary>
            /// Holds the displaced element in d and d1 and lifts the larger child into the hole
            /// while that child exceeds d. It then drops d into the final hole, moving keys and
            /// items together.
            /// </summary>
            private static void DownHeap3(Span<float> keys, Span<T1> items, int k, int n, int lo)
            {
                float d = keys[lo + k - 1];
                T1 d1 = items[lo + k - 1];
                int child;
                while (k <= n >> 1)
                {
                    child = 2*k;
                    if (child < n && keys[lo + child - 1] < keys[child + lo])
                        child++;
                    if (!(d < keys[lo + child - 1]))
                        break;
                    keys[lo + k - 1] = keys[child + lo - 1];
                    items[lo + k - 1] = items[child + lo - 1];
                    k = child;
                }
                keys[lo + k - 1] = d;
                items[lo + k - 1] = d1;
            }

            private static void InsertionSort3(Span<float> keys, Span<T1> items)
            {
                // The strict comparison stops at equal keys, so elements with equal keys keep
                // their relative order.
                for (int j = 0; j < keys.Length - 1; j++)
                {
                    float t = keys[j + 1];
                    T1 t1 = items[j + 1];
                    int i = j;
                    while (i >= 0 && t < keys[i])
                    {
                        keys[i + 1] = keys[i];
                        items[i + 1] = items[i];
                        i--;
                    }
                    keys[i + 1] = t;
                    items[i + 1] = t1;
                }
            }
        }

        #endregion
}
