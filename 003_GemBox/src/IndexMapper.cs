/*
 * Converts absolute row and column indices into offsets from a fixed start, skipping rows and
 * columns recorded as insertions. MapCell and MapIndex both delegate to MapOffset with the
 * matching start and insertion list. The last-row and last-column values are stored for callers
 * but play no part in the mapping. Insertions are searched with BinarySearch, so they must be
 * added in ascending order.
 */
using System;
using System.Collections.Generic;
using GemBox.Spreadsheet;

internal sealed class IndexMapper
{
    private readonly int firstRow;
    private readonly int firstColumn;
    private readonly int lastRow;
    private readonly int lastColumn;
    /// <summary>
    /// When true every mapped offset is one higher, so the start maps to 1 instead of 0.
    /// </summary>
    private readonly bool inclusive;

    private readonly List<int> rowInsertions = new List<int>();
    private readonly List<int> columnInsertions = new List<int>();

    public IndexMapper(int firstRow, int firstColumn, int lastRow = 1048576, int lastColumn = 16384, bool inclusive = false)
    {
        this.firstRow = firstRow;
        this.firstColumn = firstColumn;
        this.inclusive = inclusive;
        this.lastRow = lastRow;
        this.lastColumn = lastColumn;
    }

    public IndexMapper(CellRange range, bool inclusive) : this(range.FirstRowIndex, range.FirstColumnIndex,
        range.LastRowIndex, range.LastColumnIndex, inclusive) { }

    public int GetFirstRow()
    {
        return this.firstRow;
    }

    public int GetLastRow()
    {
        return this.lastRow;
    }

    public int GetFirstColumn()
    {
        return this.firstColumn;
    }

    public int GetLastColumn()
    {
        return this.lastColumn;
    }

    public void AddRowInsertion(int row)
    {
        this.rowInsertions.Add(row);
    }

    public void AddColumnInsertion(int column)
    {
        this.columnInsertions.Add(column);
    }

    public void MapCell(int row, int column, out int mappedRow, out int mappedColumn)
    {
        mappedRow = this.MapOffset(row, this.firstRow, this.rowInsertions);
        mappedColumn = this.MapOffset(column, this.firstColumn, this.columnInsertions);
    }

    public int MapIndex(int index, bool isRow)
    {
        return !isRow ? this.MapOffset(index, this.firstColumn, this.columnInsertions) : this.MapOffset(index, this.firstRow, this.rowInsertions);
    }

    public bool ContainsInsertion(int index, bool isRow)
    {
        // Needs the same ascending insertion order as MapOffset.
        return (isRow ? this.rowInsertions : this.columnInsertions).BinarySearch(index) >= 0;
    }

    private int MapOffset(int index, int start, List<int> insertions)
    {
        // An index that is itself an insertion takes the result of the next index, chaining
        // through runs of insertions. Otherwise ~position counts the insertions below the index,
        // and those are subtracted. With start 2 and insertions [4, 5], index 7 gives 7 - 2 - 2 =
        // 3, and index 4 maps via 5 and 6 to 2.
        var position = insertions.BinarySearch(index);
        if (position >= 0)
        {
            return this.MapOffset(insertions[position] + 1, start, insertions);
        }

        position = ~position;
        return (this.inclusive ? 1 : 0) + index - start - position;
    }
}
