/*
 * Presents a cell range as a grid whose cell values are produced lazily by a caller-supplied
 * selector and remembered per relative row and column. The indexer alone fills the cache, and
 * first-value access and row or column enumeration all read through it. Row, column and subgrid
 * accessors build new grids over subranges that share the selector but start with empty caches.
 * Cell references are built only for in-range positions; any other position gets an error cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GemBox.Spreadsheet;

internal sealed class CachedCellGrid : IGrid, EvaluatedValue, IEnumerable<object>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CellRange range;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<ExcelCell, object> valueSelector;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<Tuple<int, int>, object> cache = new Dictionary<Tuple<int, int>, object>();

    public CachedCellGrid(CellRange range, Func<ExcelCell, object> valueSelector)
    {
        this.range = range;
        this.valueSelector = valueSelector;
    }

    public CellRange GetRange()
    {
        return range;
    }

    public Func<ExcelCell, object> GetValueSelector()
    {
        return valueSelector;
    }

    public IEnumerator<object> GetEnumerator() => new fim(this);
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    #region IGrid Members

    [SpecialName]
    public object FirstValue() => this[0, 0];

    public IGrid ToGrid() => this;

    [IndexerName("deem")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public object this[int row, int column] {
        get {
            // Each position calls the selector at most once per grid instance. Later reads of
            // (row, column) return the stored object.
            if (cache.TryGetValue(new Tuple<int, int>(row, column), out object cached))
                return cached;
            object value = GetValueSelector()(GetRange()[row, column]);
            cache[new Tuple<int, int>(row, column)] = value;

            return value;
        }
    }

    [SpecialName]
    public int RowCount() => GetRange().Height;

    [SpecialName]
    public int ColumnCount() => GetRange().Width;

    public IEnumerable<object> EnumerateRow(int row)
    {
        // A row at or past RowCount yields an empty sequence rather than throwing.
        if (row >= RowCount())
            yield break;

        for (int column = 0; column < ColumnCount(); column++)
            yield return this[row, column];
    }

    public IEnumerable<object> EnumerateColumn(int column)
    {
        if (column >= ColumnCount())
            yield break;

        for (int row = 0; row < RowCount(); row++)
            yield return this[row, column];
    }

    public IGrid GetSubgridAt(int row, int column)
    {
        return new CachedCellGrid(GetRange()[row, column].__n36fbc5c0bd76f1324105a819(), GetValueSelector());
    }

    public IGrid GetRow(int row)
    {
        // The new grid has its own empty cache, so values already read through this grid are
        // computed again there.
        return new CachedCellGrid(GetRange().GetSubrangeRelative(row, 0, GetRange().Width, 1), GetValueSelector());
    }

    public IGrid GetColumn(int column)
    {
        return new CachedCellGrid(GetRange().GetSubrangeRelative(0, column, 1, GetRange().Height), GetValueSelector());
    }

    public FormulaExpression GetCellSafe(int row, int column)
    {
        // Both bounds are checked on each axis. For example, on a 3x2 range, (3, 0) or (0, -1)
        // falls through to the error cell.
        if (row >= 0 && row < RowCount() && column >= 0 && column < ColumnCount())
            return new ReferenceExpression(CellBinder.ciko(GetRange().Parent.Parent, GetRange()[row, column]));

        // The exception is raised only when the delegate runs, not when the error cell is created.
        return new ErrorCell(() => throw new IndexOutOfRangeException(ResourceStrings.akon(-568996602)));
    }

    #endregion
}
