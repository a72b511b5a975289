internal static partial class ArraySortExtensions
{
	/// <summary>
	/// Sorts the columns of the 2D array by their values in row index, or the rows by their values
	/// in column index when swapRows is true. Whole columns or rows move together, in place, with
	/// no extra buffer.
	/// </summary>
	public static void Sort<T>(this T[,] array, int index, bool ascending, bool swapRows, System.Collections.IComparer comparer)
	{
		// A null comparer falls back to MixedTypeComparer, so mixed key types can still be
		// ordered.
		if (comparer == null)
			comparer = new MixedTypeComparer();

		// Descending order reverses the comparer's arguments, so Merge's single IsLessOrEqual test
		// works unchanged for both directions.
		var c = !ascending ? (IOrderComparison)new DescendingComparerOrder(comparer) : new AscendingComparerOrder(comparer);
		var s = !swapRows ? (IGridReader<T>)new FixedRowGridAccessor<T>(array, index) : new FixedColumnGridAccessor<T>(array, index);
		// max is the last index along the sorted dimension; a 3x5 array with swapRows false gives
		// 4. An empty dimension gives -1 and MergeSort returns at once.
		var max = swapRows ? array.GetLength(0) - 1 : array.GetLength(1) - 1;

		MergeSort<T, T>(0, max, s, c);
	}

	/// <summary>
	/// Sorts by an external key sequence. The keys are copied to an array and swapped alongside the
	/// grid, so key i stays paired with column or row i. A key sequence shorter than the sorted
	/// dimension makes GetItem throw IndexOutOfRangeException.
	/// </summary>
	public static void Sort<T, U>(this T[,] array, System.Collections.Generic.IEnumerable<U> keys, bool ascending, bool swapRows, System.Collections.IComparer comparer)
	{
		if (comparer == null)
			comparer = new MixedTypeComparer();

		var c = !ascending ? (IOrderComparison)new DescendingComparerOrder(comparer) : new AscendingComparerOrder(comparer);
		var s = !swapRows ? (IGridAccessor<T, U>)new ColumnSwapValueAccessor<T, U>(array, keys) : new RowSwapValueAccessor<T, U>(array, keys);
		var max = swapRows ? array.GetLength(0) - 1 : array.GetLength(1) - 1;

		MergeSort(0, max, s, c);
	}

	/// <summary>
	/// Merges the sorted runs [left..center] and [m..right] in place with adjacent swaps. This
	/// needs no buffer, but a single merge can cost quadratic swaps.
	/// </summary>
	static void Merge<T, U>(int left, int center, int right, IGridAccessor<T, U> source, IOrderComparison comparer)
	{
		int m = center + 1;

		// If the left run's last item is not above the right run's first, the range is already
		// ordered.
		if (comparer.IsLessOrEqual(source.GetItem(center), source.GetItem(m)))
			return;

		while (left <= center && m <= right)
		{
			// Ties keep the left item first, which makes the sort stable.
			if (comparer.IsLessOrEqual(source.GetItem(left), source.GetItem(m)))
			{
				left++;
			}
			else
			{
				// Rotates item m down to position left, shifting the rest of the left run one step
				// right, so center and m each advance by one. For [3,5|4]: 3<=4 moves left to 1,
				// then 5>4 swaps positions 2 and 1, giving [3,4,5].
				for (int i = m; i != left; i--)
					source.Swap(i, i - 1);

				left++;
				center++;
				m++;
			}
		}
	}

	static void MergeSort<T, U>(int left, int right, IGridAccessor<T, U> source, IOrderComparison comparer)
	{
		if (left >= right)
			return;

		// Computing the midpoint this way avoids overflowing left + right.
		int middle = left + (right - left) / 2;

		MergeSort<T, U>(left, middle, source, comparer);
		MergeSort<T, U>(middle + 1, right, source, comparer);
		Merge<T, U>(left, middle, right, source, comparer);
	}

	interface IOrderComparison
	{
		int Compare2<T>(T p0, T p1);
		bool IsEqual<T>(T p0, T p1);
		bool IsGreater<T>(T p0, T p1);
		bool IsGreaterOrEqual<T>(T p0, T p1);
		bool IsLess<T>(T p0, T p1);
		bool IsLessOrEqual<T>(T p0, T p1);
	}

	sealed class AscendingComparerOrder : IOrderComparison
	{
		readonly System.Collections.IComparer comparer;

		public AscendingComparerOrder(System.Collections.IComparer comparer) =>
			this.comparer = comparer;

		public int Compare2<T>(T a, T b) => comparer.Compare(a, b);

		public bool IsEqual<T>(T a, T b) => comparer.Compare(a, b) == 0;

		public bool IsGreater<T>(T a, T b) => comparer.Compare(a, b) > 0;

		public bool IsGreaterOrEqual<T>(T a, T b) => comparer.Compare(a, b) >= 0;

		public bool IsLess<T>(T a, T b) => comparer.Compare(a, b) < 0;

		public bool IsLessOrEqual<T>(T a, T b) => comparer.Compare(a, b) <= 0;
	}

	/// <summary>
	/// Nulls or values of the same type go to Comparer.Default. For different types the ToString
	/// results are compared ordinally, so the number 10 sorts before the string "9", because '1'
	/// &lt; '9'.
	/// </summary>
	sealed class MixedTypeComparer : System.Collections.IComparer
	{
		public int Compare(object a, object b)
		{
			if (a == null || b == null || a.GetType() == b.GetType())
				return System.Collections.Comparer.Default.Compare(a, b);

			return string.CompareOrdinal(a.ToString(), b.ToString());
		}
	}

	sealed class DescendingComparerOrder : IOrderComparison
	{
		readonly System.Collections.IComparer comparer;

		public DescendingComparerOrder(System.Collections.IComparer comparer) =>
			this.comparer = comparer;

		public int Compare2<T>(T a, T b) => comparer.Compare(b, a);

		public bool IsEqual<T>(T a, T b) => comparer.Compare(b, a) == 0;

		public bool IsGreater<T>(T a, T b) => comparer.Compare(b, a) > 0;

		public bool IsGreaterOrEqual<T>(T a, T b) => comparer.Compare(b, a) >= 0;

		public bool IsLess<T>(T a, T b) => comparer.Compare(b, a) < 0;

		public bool IsLessOrEqual<T>(T a, T b) => comparer.Compare(b, a) <= 0;
	}

	/// <summary>
	/// GetItem returns the sort key at a position, and Swap exchanges two positions in the grid.
	/// </summary>
	interface IGridAccessor<T0, T1>
	{
		T1 GetItem(int p0);
		void Swap(int p0, int p1);
	}

	/// <summary>
	/// Swap exchanges two whole columns across every row.
	/// </summary>
	class ColumnSwapGridBase<T0>
	{
		protected readonly T0[,] grid;

		public ColumnSwapGridBase(T0[,] array) =>
			grid = array;

		public virtual void Swap(int index1, int index2)
		{
			for (int i = 0; i < grid.GetLength(0); i++)
			{
				T0 obj = grid[i, index1];
				grid[i, index1] = grid[i, index2];
				grid[i, index2] = obj;
			}
		}
	}

	/// <summary>
	/// Reads its keys from the fixed row and moves columns.
	/// </summary>
	sealed class FixedRowGridAccessor<T0> : ColumnSwapGridBase<T0>, IGridReader<T0>, IGridAccessor<T0, T0>
	{
		readonly int index;

		public FixedRowGridAccessor(T0[,] array, int index)
			: base(array)
		{ this.index = index; }

		public T0 GetItem(int index) => grid[this.index, index];
	}

	/// <summary>
	/// Reads its keys from the fixed column and moves rows.
	/// </summary>
	sealed class FixedColumnGridAccessor<T0> : RowSwapGridBase<T0>, IGridReader<T0>, IGridAccessor<T0, T0>
	{
		readonly int index;

		public FixedColumnGridAccessor(T0[,] array, int index)
			: base(array)
		{ this.index = index; }

		public T0 GetItem(int index) => grid[index, this.index];
	}

	/// <summary>
	/// Swap exchanges two whole rows across every column.
	/// </summary>
	class RowSwapGridBase<T0>
	{
		protected readonly T0[,] grid;

		public RowSwapGridBase(T0[,] array) =>
			grid = array;

		public virtual void Swap(int index1, int index2)
		{
			for (int i = 0; i < grid.GetLength(1); i++)
			{
				T0 obj = grid[index1, i];
				grid[index1, i] = grid[index2, i];
				grid[index2, i] = obj;
			}
		}
	}

	/// <summary>
	/// Swaps rows and the private key copy together. The caller's sequence is never reordered.
	/// </summary>
	sealed class RowSwapValueAccessor<T0, T1> : RowSwapGridBase<T0>, IGridAccessor<T0, T1>
	{
		readonly T1[] keys;

		public RowSwapValueAccessor(T0[,] array, System.Collections.Generic.IEnumerable<T1> keys)
			: base(array)
		{ this.keys = System.Linq.Enumerable.ToArray(keys); }

		public override void Swap(int index1, int index2)
		{
			base.Swap(index1, index2);
			T1 obj = keys[index1];
			keys[index1] = keys[index2];
			keys[index2] = obj;
		}

		public T1 GetItem(int index) => keys[index];
	}

	sealed class ColumnSwapValueAccessor<T0, T1> : ColumnSwapGridBase<T0>, IGridAccessor<T0, T1>
	{
		readonly T1[] keys;

		public ColumnSwapValueAccessor(T0[,] array, System.Collections.Generic.IEnumerable<T1> keys)
			: base(array)
		{ this.keys = System.Linq.Enumerable.ToArray(keys); }

		public override void Swap(int index1, int index2)
		{
			base.Swap(index1, index2);
			T1 obj = keys[index1];
			keys[index1] = keys[index2];
			keys[index2] = obj;
		}

		public T1 GetItem(int index) => keys[index];
	}
}
