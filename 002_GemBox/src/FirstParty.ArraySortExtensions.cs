/*
 * Stably sorts the rows or columns of a two-dimensional array in place, either by the values in
 * one key row or column or by a separate key sequence. Both entry points pick a comparer, wrap it
 * so that descending order swaps the operands, and choose an accessor that reads keys by index and
 * swaps whole rows or columns. They then run a top-down merge sort whose merge moves data only by
 * adjacent swaps, so the matrix and any separate keys stay aligned.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal static partial class ArraySortExtensions {
            /// <summary>
            /// With byRows true the accessor swaps whole rows and reads each row's key from column
            /// keyIndex; with false it swaps whole columns and reads keys from row keyIndex. A null
            /// comparer falls back to DefaultValueComparer. An empty dimension gives last = -1, and
            /// MergeSort returns on that at once.
            /// </summary>
            public static void Sort<T>(this T[, ] array, int keyIndex, bool ascending, bool byRows, IComparer comparer) {
                if (comparer == null) {
                    comparer = new DefaultValueComparer();
                }
                IComparisonOps comparison;
                if (!ascending) {
                    comparison = new ReversedComparison(comparer);
                } else {
                    comparison = new ForwardComparison(comparer);
                }
                glz<T> accessor;
                if (!byRows) {
                    accessor = new RowValueAccessor<T>(array, keyIndex);
                } else {
                    accessor = new ColumnValueAccessor<T>(array, keyIndex);
                }
                int last = byRows ? array.GetLength(0) - 1 : array.GetLength(1) - 1;
                MergeSort<T, T>(0, last, accessor, comparison);
            }

            /// <summary>
            /// Keys are copied into an array the swapper owns, so the caller's sequence is not
            /// reordered. It needs at least as many items as the sorted dimension has rows or
            /// columns, and key i belongs to row or column i.
            /// </summary>
            public static void SortKeyed<T, U>(this T[, ] array, IEnumerable<U> keys, bool ascending, bool byRows, IComparer comparer) {
                if (comparer == null) {
                    comparer = new DefaultValueComparer();
                }
                IComparisonOps comparison;
                if (!ascending) {
                    comparison = new ReversedComparison(comparer);
                } else {
                    comparison = new ForwardComparison(comparer);
                }
                IKeyedArray<T, U> accessor;
                if (!byRows) {
                    accessor = new KeyedColumnSwapper<T, U>(array, keys);
                } else {
                    accessor = new KeyedRowSwapper<T, U>(array, keys);
                }
                int last = byRows ? array.GetLength(0) - 1 : array.GetLength(1) - 1;
                MergeSort<T, U>(0, last, accessor, comparison);
            }

            /// <summary>
            /// Merges the sorted runs start..middle and middle+1..end without a buffer. When the
            /// left head is greater, the right head is walked down to start by adjacent swaps and
            /// all three bounds move up one. Using less-or-equal keeps equal keys in their old
            /// order. Keys [1,3,2,4] with middle 1: 1 &lt;= 2 advances start, then 3 &gt; 2, so 2
            /// is swapped before 3, giving [1,2,3,4].
            /// </summary>
            private static void Merge<T, U>(int start, int middle, int end, IKeyedArray<T, U> items, IComparisonOps comparison) {
                int next = middle + 1;
                // If the last left key is not above the first right key, the two runs are already
                // in order.
                if (comparison.IsLessOrEqual<U>(items.GetValue(middle), items.GetValue(next))) {
                    return;
                }
                while (start <= middle && next <= end) {
                    if (comparison.IsLessOrEqual<U>(items.GetValue(start), items.GetValue(next))) {
                        start++;
                    } else {
                        for (int i = next; i != start; i--)
                            items.SwapColumns(i, i - 1);
                        start++;
                        middle++;
                        next++;
                    }
                }
            }

            private static void MergeSort<T, U>(int start, int end, IKeyedArray<T, U> items, IComparisonOps comparison) {
                if (start >= end)
                    return;
                // Taking the midpoint from the difference keeps start + end from overflowing.
                int middle = start + (end - start) / 2;
                MergeSort(start, middle, items, comparison);
                MergeSort(middle + 1, end, items, comparison);
                Merge(start, middle, end, items, comparison);
            }

            private class ColumnSwapper<T0> {
                protected readonly T0[, ] matrix;

                public ColumnSwapper(T0[, ] array) {
                    matrix = array;
                }

                public virtual void SwapColumns(int first, int second) {
                    for (int row = 0; row < matrix.GetLength(0); row++) {
                        T0 temp = matrix[row, first];
                        matrix[row, first] = matrix[row, second];
                        matrix[row, second] = temp;
                    }
                }
            }

            /// <summary>
            /// Values of different runtime types are compared ordinally by their ToString text, so
            /// 5 against "10" compares "5" with "10" and comes out greater. Same-type or null
            /// operands go to Comparer.Default.
            /// </summary>
            private sealed class DefaultValueComparer: IComparer {
                public DefaultValueComparer() {}

                public int Compare(object x, object y) {
                    if (x != null && y != null && x.GetType() != y.GetType())
                        return string.CompareOrdinal(x.ToString(), y.ToString());
                    return Comparer.Default.Compare(x, y);
                }
            }

            /// <summary>
            /// Swaps the key array along with the rows, so GetValue(i) keeps returning the key of
            /// whichever row now sits at i. Without this the merge would compare stale keys.
            /// </summary>
            private sealed class KeyedRowSwapper<T0, T1>: RowSwapper<T0>, IKeyedArray<T0, T1> {
                private readonly T1[] keys;

                public KeyedRowSwapper(T0[, ] array, IEnumerable<T1> keyValues): base(array) {
                    keys = keyValues.ToArray();
                }

                public override void SwapColumns(int first, int second) {
                    base.SwapColumns(first, second);
                    T1 temp = keys[first];
                    keys[first] = keys[second];
                    keys[second] = temp;
                }

                public T1 GetValue(int index) {
                    return keys[index];
                }
            }

            /// <summary>
            /// Swaps rows through RowSwapper while reading keys from one column; Sort uses this
            /// accessor when byRows is true.
            /// </summary>
            private sealed class ColumnValueAccessor<T0>: RowSwapper<T0>, glz<T0>, IKeyedArray<T0, T0> {
                private readonly int column;

                public ColumnValueAccessor(T0[, ] array, int keyColumn): base(array) {
                    column = keyColumn;
                }

                public T0 GetValue(int index) {
                    return matrix[index, column];
                }
            }

            private class RowSwapper<T0> {
                protected readonly T0[, ] matrix;

                public RowSwapper(T0[, ] array) {
                    matrix = array;
                }

                public virtual void SwapColumns(int first, int second) {
                    for (int column = 0; column < matrix.GetLength(1); column++) {
                        T0 temp = matrix[first, column];
                        matrix[first, column] = matrix[second, column];
                        matrix[second, column] = temp;
                    }
                }
            }

            /// <summary>
            /// Swaps columns through ColumnSwapper while reading keys from one row; Sort uses this
            /// accessor when byRows is false.
            /// </summary>
            private sealed class RowValueAccessor<T0>: ColumnSwapper<T0>, glz<T0>, IKeyedArray<T0, T0> {
                private readonly int row;

                public RowValueAccessor(T0[, ] array, int keyRow): base(array) {
                    row = keyRow;
                }

                public T0 GetValue(int index) {
                    return matrix[row, index];
                }
            }

            private sealed class ForwardComparison: IComparisonOps {
                private readonly IComparer comparer;

                public ForwardComparison(IComparer valueComparer) {
                    comparer = valueComparer;
                }

                public int Compare2<T>(T x, T y) {
                    return comparer.Compare(x, y);
                }

                public bool IsEqual<T>(T x, T y) {
                    return comparer.Compare(x, y) == 0;
                }

                public bool IsGreater<T>(T x, T y) {
                    return comparer.Compare(x, y) > 0;
                }

                public bool IsGreaterOrEqual<T>(T x, T y) {
                    return comparer.Compare(x, y) >= 0;
                }

                public bool IsLess<T>(T x, T y) {
                    return comparer.Compare(x, y) < 0;
                }

                public bool IsLessOrEqual<T>(T x, T y) {
                    return comparer.Compare(x, y) <= 0;
                }
            }

            /// <summary>
            /// Passes operands to the comparer in reverse, which gives descending order while
            /// IsLessOrEqual still leaves equal keys where they were.
            /// </summary>
            private sealed class ReversedComparison: IComparisonOps {
                private readonly IComparer comparer;

                public ReversedComparison(IComparer valueComparer) {
                    comparer = valueComparer;
                }

                public int Compare2<T>(T x, T y) {
                    return comparer.Compare(y, x);
                }

                public bool IsEqual<T>(T x, T y) {
                    return comparer.Compare(y, x) == 0;
                }

                public bool IsGreater<T>(T x, T y) {
                    return comparer.Compare(y, x) > 0;
                }

                public bool IsGreaterOrEqual<T>(T x, T y) {
                    return comparer.Compare(y, x) >= 0;
                }

                public bool IsLess<T>(T x, T y) {
                    return comparer.Compare(y, x) < 0;
                }

                public bool IsLessOrEqual<T>(T x, T y) {
                    return comparer.Compare(y, x) <= 0;
                }
            }

            /// <summary>
            /// Column counterpart of KeyedRowSwapper, used by SortKeyed when byRows is false.
            /// </summary>
            private sealed class KeyedColumnSwapper<T0, T1>: ColumnSwapper<T0>, IKeyedArray<T0, T1> {
                private readonly T1[] keys;

                public KeyedColumnSwapper(T0[, ] array, IEnumerable<T1> keyValues): base(array) {
                    keys = keyValues.ToArray();
                }

                public override void SwapColumns(int first, int second) {
                    base.SwapColumns(first, second);
                    T1 temp = keys[first];
                    keys[first] = keys[second];
                    keys[second] = temp;
                }

                public T1 GetValue(int index) {
                    return keys[index];
                }
            }

            private interface IComparisonOps {
                int Compare2<T>(T p0, T p1);

                bool IsEqual<T>(T p0, T p1);

                bool IsGreater<T>(T p0, T p1);

                bool IsGreaterOrEqual<T>(T p0, T p1);

                bool IsLess<T>(T p0, T p1);

                bool IsLessOrEqual<T>(T p0, T p1);
            }

            /// <summary>
            /// The sort moves data only through SwapColumns; implementations swap whole rows or
            /// whole columns depending on their base class.
            /// </summary>
            private interface IKeyedArray<T0, T1> {
                T1 GetValue(int p0);

                void SwapColumns(int p0, int p1);
            }
        }
