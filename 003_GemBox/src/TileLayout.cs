/*
 * Splits a grid into tiles. Each tile pairs one group of row indices with one group of column
 * indices. The tile count is the number of pairs, capped at max. DownThenOver visits every row
 * group within a column before moving to the next column; any other order visits columns within a
 * row first. The indexer maps a linear index to its tile directly, and the enumerator walks the
 * same order step by step, stopping at the capped count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class TileLayout
{
	private readonly GridLayout grid;

	private readonly int max;

	private readonly IList<int[]> rows;

	private readonly IList<int[]> columns;

	private readonly PageOrder order;

	private readonly int count;

	public TileLayout(GridLayout tensorDescriptor, IList<int[]> hIndices, IList<int[]> vIndices, PageOrder traversalOrder, int max)
	{
		this.grid = tensorDescriptor;
		this.rows = hIndices;
		this.columns = vIndices;
		this.order = traversalOrder;
		// Worked case: 3 row groups times 2 column groups is 6 tiles; with max 4, count is 4.
		this.count = Math.Min(hIndices.Count * vIndices.Count, max);
		this.max = max;
	}

	public IList<int[]> GetRows()
	{
		return this.rows;
	}

	public IList<int[]> GetColumns()
	{
		return this.columns;
	}

	public PageOrder GetOrder()
	{
		return this.order;
	}

	public int GetCount()
	{
		return this.count;
	}

	public GridBorderRenderer this[int index]
	{
		get
		{
			int row;
			int column;
			// Worked case with 3 row groups and 2 column groups, index 4: DownThenOver gives row
			// 1, column 1, and the other order gives row 2, column 0. The index is not checked
			// against GetCount.
			if (this.GetOrder() == PageOrder.DownThenOver)
			{
				row = index % this.GetRows().Count;
				column = index / this.GetRows().Count;
			}
			else
			{
				column = index % this.GetColumns().Count;
				row = index / this.GetColumns().Count;
			}
			return new GridBorderRenderer(this.grid, this.GetRows()[row], this.GetColumns()[column]);
		}
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public TileLayout.Enumerator2 GetEnumerator()
	{
		// Passes the capped count as the enumerator's limit, so it yields at most min(pairs, max)
		// tiles.
		return new TileLayout.Enumerator2(this.grid, this.GetRows(), this.GetColumns(), this.GetOrder(), this.GetCount());
	}

	/// <summary>
	/// A ref struct, so it stays on the stack; callers call MoveNext and then Current().
	/// </summary>
	public ref struct Enumerator2
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly GridLayout grid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IList<int[]> rows;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IList<int[]> columns;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PageOrder order;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int max;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int rowIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int columnIndex;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GridBorderRenderer current;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public Enumerator2(GridLayout tensorDescriptor, IList<int[]> hIndices, IList<int[]> vIndices, PageOrder traversalOrder, int max)
		{
			this.rowIndex = 0;
			this.columnIndex = 0;
			this.current = default(GridBorderRenderer);
			this.grid = tensorDescriptor;
			this.rows = hIndices;
			this.columns = vIndices;
			this.max = max;
			this.order = traversalOrder;
			this.Reset();
		}

		public readonly GridBorderRenderer Current()
		{
			return this.current;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool MoveNext()
		{
			// The inner counter advances first; when it wraps to 0, the outer counter advances,
			// and passing the last outer group ends the walk.
			if (this.order == PageOrder.DownThenOver)
			{
				if (++this.rowIndex >= this.rows.Count)
				{
					this.rowIndex = 0;
					if (++this.columnIndex >= this.columns.Count)
					{
						return false;
					}
				}
			}
			else
			{
				if (++this.columnIndex >= this.columns.Count)
				{
					this.columnIndex = 0;
					if (++this.rowIndex >= this.rows.Count)
					{
						return false;
					}
				}
			}
			// Recomputes the linear position in the same way the indexer decodes it. Worked case:
			// 3 rows, 2 columns, max 4, DownThenOver yields (0,0), (1,0), (2,0), (0,1); the next
			// step, (1,1), has position 4 and stops.
			if ((this.order == PageOrder.DownThenOver ? this.columnIndex * this.rows.Count + this.rowIndex : this.rowIndex * this.columns.Count + this.columnIndex) >= this.max)
			{
				return false;
			}
			this.current = new GridBorderRenderer(this.grid, this.rows[this.rowIndex], this.columns[this.columnIndex]);
			return true;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void Reset()
		{
			this.rowIndex = 0;
			this.columnIndex = 0;
			// The inner counter starts at -1, so the first MoveNext raises it to 0 and yields tile
			// (0,0).
			if (this.order == PageOrder.DownThenOver)
			{
				this.rowIndex = -1;
				return;
			}
			this.columnIndex = -1;
		}
	}
}
