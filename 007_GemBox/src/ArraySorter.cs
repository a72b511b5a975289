/*
 * Sorts the rows or the columns of a two-dimensional array in place. The sort key is either the
 * values in one fixed column or row of the array itself, or a separate key sequence that is
 * reordered along with the data. Each Sort overload wraps an IComparer (a MixedTypeComparer when
 * none is given) in an ascending or descending wrapper. It also picks a swapper that reads keys by
 * position and swaps whole rows or columns. QuickSort splits the range recursively, and Merge
 * joins the sorted halves by rotating elements with adjacent swaps, so no extra buffer is used and
 * items with equal keys keep their relative order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal static partial class ArraySorter
{
	/// <summary>
	/// With byRows true the keys come from column index and whole rows move; otherwise the keys
	/// come from row index and whole columns move. An empty dimension gives a max of -1, so nothing
	/// is sorted.
	/// </summary>
	public static void Sort<T>(this T[,] source, int index, bool ascending, bool byRows, IComparer comparer)
	{
		if (comparer == null)
			comparer = new MixedTypeComparer();

		var doubleComparer =
			ascending
			? (IOrderOperators)new AscendingComparer(comparer)
			: new DescendingComparer(comparer);

		var list = byRows
			? (IFixedKeySwapper<T>)new FixedColumnKeys<T>(source, index)
			: new FixedRowKeys<T>(source, index);

		int max = byRows ? source.GetLength(0) - 1 : source.GetLength(1) - 1;
		QuickSort(0, max, list, doubleComparer);

	}

	/// <summary>
	/// The keys are copied to an array and swapped together with the rows or columns. Because
	/// GetKey reads that array by position, it needs at least one entry per row (byRows) or per
	/// column. The caller's own sequence is not reordered.
	/// </summary>
	public static void Sort<T, U>(this T[,] source, IEnumerable<U> keys, bool ascending, bool byRows, IComparer comparer)
	{
		if (comparer == null)
			comparer = new MixedTypeComparer();

		var doubleComparer =
			ascending
			? (IOrderOperators)new AscendingComparer(comparer)
			: new DescendingComparer(comparer);

		var list = byRows
			? (IKeyedSwapper<T, U>)new RowArrayKeys<T, U>(source, keys)
			: new ColumnArrayKeys<T, U>(source, keys);

		int max = byRows ? source.GetLength(0) - 1 : source.GetLength(1) - 1;
		QuickSort(0, max, list, doubleComparer);
	}

	private sealed class MixedTypeComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			// Values of the same type, or a null on either side, go to Comparer.Default. Mixed
			// types are compared by their ordinal string forms, so int 10 and string "9" compare
			// as "10" against "9", and 10 sorts first.
			if (x == null || y == null || x.GetType() == y.GetType())
				return System.Collections.Comparer.Default.Compare(x, y);

			return string.CompareOrdinal(x.ToString(), y.ToString());
		}
	}

	private static void QuickSort<T, U>(int left, int right, IKeyedSwapper<T, U> list, IOrderOperators comparer)
	{
		// A range of zero or one element is already sorted; the midpoint is left plus half the
		// distance.
		if (left < right)
		{
			int middle = left + (right - left) / 2;
			QuickSort(left, middle, list, comparer);
			QuickSort(middle + 1, right, list, comparer);
			Merge(left, middle, right, list, comparer);
		}
	}

	private static void Merge<T, U>(int low, int middle, int high, IKeyedSwapper<T, U> list, IOrderOperators comparer)
	{
		int j = middle + 1;
		int k = j;

		// If the last key of the left half is not after the first key of the right half, the two
		// halves are already in order and no swaps are needed.
		if (comparer.IsLessOrEqual(list.GetKey(middle), list.GetKey(k)))
			return;

		while (low <= middle && k <= high)
		{
			// Taking the left element on ties is what keeps equal keys in their original order.
			if (comparer.IsLessOrEqual(list.GetKey(low), list.GetKey(k)))
			{
				low++;
				continue;
			}

			// The right element at k is moved down to position low by adjacent swaps, which shifts
			// the left run up by one; then low, middle and k all advance. For keys [3,1], one swap
			// of positions 1 and 0 gives [1,3].
			for (j = k; j != low; j--)
				list.Swap(j, j - 1);
			low++;
			middle++;
			k++;
		}
	}

	private interface IOrderOperators
	{
		int Compare<T>(T first, T second);
		bool IsEqual<T>(T first, T second);
		bool IsGreater<T>(T first, T second);
		bool IsGreaterOrEqual<T>(T first, T second);
		bool IsLess<T>(T first, T second);
		bool IsLessOrEqual<T>(T first, T second);
	}

	private sealed class AscendingComparer : IOrderOperators
	{
		private readonly IComparer comparer;

		public AscendingComparer(IComparer comparer)
		{
			this.comparer = comparer;
		}

		public int Compare<T>(T first, T second)
		{
			return comparer.Compare(first, second);
		}

		public bool IsEqual<T>(T first, T second)
		{
			return comparer.Compare(first, second) == 0;
		}

		public bool IsGreater<T>(T first, T second)
		{
			return comparer.Compare(first, second) > 0;
		}

		public bool IsGreaterOrEqual<T>(T first, T second)
		{
			return comparer.Compare(first, second) >= 0;
		}

		public bool IsLess<T>(T first, T second)
		{
			return comparer.Compare(first, second) < 0;
		}

		public bool IsLessOrEqual<T>(T first, T second)
		{
			return comparer.Compare(first, second) <= 0;
		}
	}

	/// <summary>
	/// Reverses the order by passing the arguments to the comparer swapped, so IsLessOrEqual(a, b)
	/// holds when a sorts at or after b. Merge therefore produces descending output with no other
	/// change.
	/// </summary>
	private sealed class DescendingComparer : IOrderOperators
	{
		private readonly IComparer comparer;

		public DescendingComparer(IComparer comparer)
		{
			this.comparer = comparer;
		}

		public int Compare<T>(T first, T second)
		{
			return comparer.Compare(second, first);
		}

		public bool IsEqual<T>(T first, T second)
		{
			return comparer.Compare(second, first) == 0;
		}

		public bool IsGreater<T>(T first, T second)
		{
			return comparer.Compare(second, first) > 0;
		}

		public bool IsGreaterOrEqual<T>(T first, T second)
		{
			return comparer.Compare(second, first) >= 0;
		}

		public bool IsLess<T>(T first, T second)
		{
			return comparer.Compare(second, first) < 0;
		}

		public bool IsLessOrEqual<T>(T first, T second)
		{
			return comparer.Compare(second, first) <= 0;
		}
	}

	private interface IKeyedSwapper<T0, T1>
	{
		T1 GetKey(int index);
		void Swap(int firstIndex, int secondIndex);
	}

	private sealed class RowArrayKeys<T0, T1> : RowSwapper<T0>, IKeyedSwapper<T0, T1>
	{
		private readonly T1[] headerItems;

		public RowArrayKeys(T0[,] items, IEnumerable<T1> headerItems) : base(items)
		{
			this.headerItems = headerItems.ToArray();
		}

		/// <summary>
		/// The row and its key are swapped together, so GetKey(i) always matches row i.
		/// </summary>
		public override void Swap(int firstIndex, int secondIndex)
		{
			base.Swap(firstIndex, secondIndex);
			var temp = headerItems[firstIndex];
			headerItems[firstIndex] = headerItems[secondIndex];
			headerItems[secondIndex] = temp;
		}

		public T1 GetKey(int index)
		{
			return headerItems[index];
		}
	}

	private sealed class ColumnArrayKeys<T0, T1> : ColumnSwapper<T0>, IKeyedSwapper<T0, T1>
	{
		private readonly T1[] headerItems;

		public ColumnArrayKeys(T0[,] items, IEnumerable<T1> headerItems) : base(items)
		{
			this.headerItems = headerItems.ToArray();
		}

		public override void Swap(int firstIndex, int secondIndex)
		{
			base.Swap(firstIndex, secondIndex);
			var temp = headerItems[firstIndex];
			headerItems[firstIndex] = headerItems[secondIndex];
			headerItems[secondIndex] = temp;
		}

		public T1 GetKey(int index)
		{
			return headerItems[index];
		}
	}

	private class RowSwapper<T>
	{
		protected readonly T[,] matrix;

		public RowSwapper(T[,] items)
		{
			this.matrix = items;
		}

		public virtual void Swap(int firstIndex, int secondIndex)
		{
			// Goes from array to the right (swaps its row)
			for (int i = 0; i < matrix.GetLength(1); i++)
			{
				var temp = matrix[firstIndex, i];
				matrix[firstIndex, i] = matrix[secondIndex, i];
				matrix[secondIndex, i] = temp;
			}
		}
	}

	private class ColumnSwapper<T>
	{
		protected readonly T[,] matrix;

		public ColumnSwapper(T[,] items)
		{
			this.matrix = items;
		}

		public virtual void Swap(int firstIndex, int secondIndex)
		{
			// Goes down from array (swaps its column)
			for (int i = 0; i < matrix.GetLength(0); i++)
			{
				var temp = matrix[i, firstIndex];
				matrix[i, firstIndex] = matrix[i, secondIndex];
				matrix[i, secondIndex] = temp;
			}
		}
	}

	/// <summary>
	/// Reads keys from one fixed row of the matrix while swapping whole columns. That row is part
	/// of every swapped column, so the keys move with the data without extra bookkeeping.
	/// </summary>
	private sealed class FixedRowKeys<T> : ColumnSwapper<T>, IFixedKeySwapper<T>, IKeyedSwapper<T, T>
	{
		private readonly int row;

		public FixedRowKeys(T[,] items, int row) : base(items)
		{
			this.row = row;
		}

		public T GetKey(int index)
		{
			return matrix[row, index];
		}
	}

	/// <summary>
	/// Reads keys from one fixed column while swapping whole rows, so the key column moves with
	/// each row.
	/// </summary>
	private sealed class FixedColumnKeys<T> : RowSwapper<T>, IFixedKeySwapper<T>, IKeyedSwapper<T, T>
	{
		private readonly int column;

		public FixedColumnKeys(T[,] items, int column) : base(items)
		{
			this.column = column;
		}

		public T GetKey(int index)
		{
			return matrix[index, column];
		}
	}
}
