/*
 * Presents a worksheet cell range as a lazily evaluated grid: each cell value comes from the
 * selector on first access and is then memoized, so repeated reads skip re-evaluation. Create
 * registers the range with the evaluator and uses its GetCellValue as the selector. Row, column,
 * cell and clone views are new instances that keep the selector but start with an empty memo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

internal sealed class LazyCellRange : IMatrixView, CellValueSource, IEnumerable<object>, IEnumerable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<Tuple<int, int>, object> cache;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private object singleValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly CellRange range;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<ExcelCell, object> valueSelector;

	private LazyCellRange(CellRange range, Func<ExcelCell, object> valueSelector)
	{
		this.range = range;
		this.valueSelector = valueSelector;
		// A 1x1 range gets no dictionary, which switches TryGetCached and StoreCached over to
		// singleValue.
		if (range.Width > 1 || range.Height > 1)
		{
			cache = new Dictionary<Tuple<int, int>, object>();
		}
	}

	public CellRange GetSourceRange()
	{
		return range;
	}

	public Func<ExcelCell, object> GetValueSelector()
	{
		return valueSelector;
	}

	public IEnumerator<object> GetEnumerator()
	{
		return CreateEnumerator();
	}

	public IValueCursor CreateEnumerator()
	{
		return new IValueCursor(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	[SpecialName]
	public object GetFirstValue()
	{
		return this[0, 0];
	}

	public IMatrixView AsGrid()
	{
		return this;
	}

	[IndexerName("Value")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public object this[int row, int column]
	{
		get
		{
			if (TryGetCached(row, column, out var value))
			{
				return value;
			}
			// On a miss the selector computes the value from the cell at the relative offset, and
			// it is stored before returning.
			object result = GetValueSelector()(GetSourceRange()[row, column]);
			StoreCached(row, column, result);
			return result;
		}
	}

	private bool TryGetCached(int row, int column, out object value)
	{
		if (cache != null && cache.TryGetValue(new Tuple<int, int>(row, column), out var cached))
		{
			value = cached;
			return true;
		}
		// singleValue is only assigned when cache is null, so for multi-cell ranges this branch
		// never returns.
		if (singleValue != null)
		{
			value = singleValue;
			return true;
		}
		value = null;
		return false;
	}

	private void StoreCached(int row, int column, object value)
	{
		if (cache != null)
		{
			cache[new Tuple<int, int>(row, column)] = value;
		}
		else
		{
			singleValue = value;
		}
	}

	[SpecialName]
	public int RowCount()
	{
		return GetSourceRange().Height;
	}

	[SpecialName]
	public int ColumnCount()
	{
		return GetSourceRange().Width;
	}

	public IEnumerable<object> EnumerateRow(int row)
	{
		if (row >= RowCount())
		{
			yield break;
		}
		for (int column = 0; column < ColumnCount(); column++)
		{
			yield return this[row, column];
		}
	}

	public IEnumerable<object> EnumerateColumn(int column)
	{
		if (column >= ColumnCount())
		{
			yield break;
		}
		for (int row = 0; row < RowCount(); row++)
		{
			yield return this[row, column];
		}
	}

	public IMatrixView GetSubgridAt(int row, int column)
	{
		return new LazyCellRange(GetSourceRange()[row, column].AsRange(), GetValueSelector());
	}

	public IMatrixView GetRowGrid(int row)
	{
		return new LazyCellRange(GetSourceRange().GetSubrangeRelative(row, 0, GetSourceRange().Width, 1), GetValueSelector());
	}

	public IMatrixView GetColumnGrid(int column)
	{
		return new LazyCellRange(GetSourceRange().GetSubrangeRelative(0, column, 1, GetSourceRange().Height), GetValueSelector());
	}

	public Argument GetArgument(int row, int column)
	{
		// An in-range position becomes a reference to the cell on the range's sheet rather than a
		// value; an out-of-range one yields a value that throws IndexOutOfRangeException only when
		// read.
		if (row >= 0 && row < RowCount() && column >= 0 && column < ColumnCount())
		{
			var reference = FormulaReference.FromRange(GetSourceRange().Parent.Parent, GetSourceRange()[row, column]);
			return new CellReferenceOperand(reference);
		}
		return new LazyValue(() => throw new IndexOutOfRangeException(StringTable.GetLabel(-535526854)));
	}

	public LazyCellRange CloneGrid()
	{
		return new LazyCellRange(GetSourceRange().CloneRange(), GetValueSelector());
	}

	public static LazyCellRange Create(CellRange range, CellEvaluator evaluator)
	{
		// The range is recorded as read before any value is fetched.
		evaluator.AddReadRange(range);
		return new LazyCellRange(range, evaluator.GetCellValue);
	}
}
