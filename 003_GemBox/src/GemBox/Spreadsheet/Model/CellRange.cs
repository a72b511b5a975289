using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet
{
    /// <summary>A rectangular block of cells of one worksheet; indexers are relative to its first cell.</summary>
    public class CellRange : IEnumerable<ExcelCell>
    {
        internal CellRange(ExcelWorksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            Parent = worksheet;
            FirstRowIndex = firstRow;
            FirstColumnIndex = firstColumn;
            LastRowIndex = lastRow;
            LastColumnIndex = lastColumn;
        }

        public ExcelWorksheet Parent { get; }

        public int FirstRowIndex { get; private set; }
        public int FirstColumnIndex { get; }
        public int LastRowIndex { get; private set; }
        public int LastColumnIndex { get; }

        public int Width => LastColumnIndex - FirstColumnIndex + 1;
        public int Height => LastRowIndex - FirstRowIndex + 1;

        public string StartPosition => RowColumnToPosition(FirstRowIndex, FirstColumnIndex);
        public string EndPosition => RowColumnToPosition(LastRowIndex, LastColumnIndex);
        public string Name => StartPosition == EndPosition ? StartPosition : StartPosition + ":" + EndPosition;

        /// <summary>The cell at a position counted row by row from the first cell.</summary>
        public ExcelCell this[int index] => this[index / Width, index % Width];

        public ExcelCell this[int relativeRow, int relativeColumn] => Parent.Cells[FirstRowIndex + relativeRow, FirstColumnIndex + relativeColumn];

        public bool IsRowColumnOutOfRange(int row, int column) =>
            row < FirstRowIndex || row > LastRowIndex || column < FirstColumnIndex || column > LastColumnIndex;

        /// <summary>Sets every cell of the range to the value.</summary>
        public object Value { set { foreach (var c in this) c.Value = value; } }

        public CellStyle Style { set { foreach (var c in this) c.Style = value; } }

        public bool Merged
        {
            get => Parent.MergedRanges.Any(r => r.FirstRowIndex == FirstRowIndex && r.FirstColumnIndex == FirstColumnIndex && r.Width == Width && r.Height == Height);
            set
            {
                Parent.MergedRanges.RemoveAll(r => r.FirstRowIndex == FirstRowIndex && r.FirstColumnIndex == FirstColumnIndex && r.Width == Width && r.Height == Height);
                if (!value)
                    return;
                if (Parent.MergedRanges.Any(r => r.Overlaps(this)))
                    throw new ArgumentException("Merged range " + Name + " overlaps another merged range.");
                Parent.MergedRanges.Add(new MergedCellRange(Parent, FirstRowIndex, FirstColumnIndex, LastRowIndex, LastColumnIndex));
            }
        }

        private bool Overlaps(CellRange other) =>
            !(other.LastRowIndex < FirstRowIndex || other.FirstRowIndex > LastRowIndex || other.LastColumnIndex < FirstColumnIndex || other.FirstColumnIndex > LastColumnIndex);

        /// <summary>Moves the range for rows inserted at <paramref name="rowIndex"/>; a range that spans it grows.</summary>
        internal void ShiftRows(int rowIndex, int count)
        {
            if (FirstRowIndex >= rowIndex)
                FirstRowIndex += count;
            if (LastRowIndex >= rowIndex)
                LastRowIndex += count;
        }

        /// <summary>Inserts empty cells of the range's size, shifting the cells at the range right or down.</summary>
        public void Insert(InsertShiftDirection shiftDirection)
        {
            if (shiftDirection == InsertShiftDirection.Right)
            {
                for (int r = FirstRowIndex; r <= LastRowIndex && r < Parent.Rows.Count; r++)
                    Parent.Rows[r].InsertCells(FirstColumnIndex, Width);
                return;
            }
            // Down: each column of the range moves its cells from the first row down by the height.
            int last = Parent.Rows.Count - 1;
            for (int r = last; r >= FirstRowIndex; r--)
                for (int c = FirstColumnIndex; c <= LastColumnIndex; c++)
                {
                    var source = Parent.Rows[r].TryGetCell(c);
                    if (source == null)
                        continue;
                    Parent.Cells[r + Height, c].CopyFrom(source);
                    Parent.Rows[r].GetCell(c).CopyFrom(new ExcelCell(source.Row, c));
                }
        }

        /// <summary>Copies values, formulas, styles, hyperlinks, comments and merged ranges to the destination cell onward.</summary>
        public void CopyTo(ExcelWorksheet destination, int absoluteRow, int absoluteColumn)
        {
            var sources = new List<ExcelCell>();
            for (int r = FirstRowIndex; r <= LastRowIndex && r < Parent.Rows.Count; r++)
                for (int c = FirstColumnIndex; c <= LastColumnIndex; c++)
                    if (Parent.Rows[r].TryGetCell(c) is ExcelCell cell)
                        sources.Add(cell);
            foreach (var cell in sources)
                destination.Cells[absoluteRow + cell.RowIndex - FirstRowIndex, absoluteColumn + cell.ColumnIndex - FirstColumnIndex].CopyFrom(cell);
            foreach (var merged in Parent.MergedRanges.Where(m => !IsRowColumnOutOfRange(m.FirstRowIndex, m.FirstColumnIndex) && !IsRowColumnOutOfRange(m.LastRowIndex, m.LastColumnIndex)).ToList())
                destination.Cells.GetSubrangeAbsolute(absoluteRow + merged.FirstRowIndex - FirstRowIndex, absoluteColumn + merged.FirstColumnIndex - FirstColumnIndex,
                    absoluteRow + merged.LastRowIndex - FirstRowIndex, absoluteColumn + merged.LastColumnIndex - FirstColumnIndex).Merged = true;
        }

        /// <summary>Enumerates only the allocated cells of the range, row by row.</summary>
        public CellRangeEnumerator GetReadEnumerator() => new CellRangeEnumerator(this);

        /// <summary>Enumerates every cell of the range row by row (cells are allocated as they are reached).</summary>
        public IEnumerator<ExcelCell> GetEnumerator()
        {
            if (Width <= 0 || Height <= 0)
                yield break;
            for (int r = FirstRowIndex; r <= LastRowIndex; r++)
                for (int c = FirstColumnIndex; c <= LastColumnIndex; c++)
                    yield return Parent.Cells[r, c];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => Name;

        public static string RowColumnToPosition(int row, int column) => ExcelColumnCollection.ColumnIndexToName(column) + ExcelRowCollection.RowIndexToName(row);

        public static void PositionToRowColumn(string position, out int row, out int column)
        {
            var p = (position ?? throw new ArgumentNullException(nameof(position))).Replace("$", "");
            int i = 0;
            while (i < p.Length && char.IsLetter(p[i]))
                i++;
            if (i == 0 || i == p.Length || !int.TryParse(p.Substring(i), out var rowNumber))
                throw new ArgumentException("Invalid cell position '" + position + "'.", nameof(position));
            column = ExcelColumnCollection.ColumnNameToIndex(p.Substring(0, i));
            row = rowNumber - 1;
        }

        internal static bool IsSubrangeValid(string firstCell, string lastCell)
        {
            try { PositionToRowColumn(firstCell, out _, out _); PositionToRowColumn(lastCell, out _, out _); return true; }
            catch (ArgumentException) { return false; }
        }
    }

    /// <summary>A merged block: shown as one cell holding the value and formula of its first cell.</summary>
    public sealed class MergedCellRange : CellRange
    {
        internal MergedCellRange(ExcelWorksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
            : base(worksheet, firstRow, firstColumn, lastRow, lastColumn) { }

        public new object Value => Parent.Cells[FirstRowIndex, FirstColumnIndex].Value;

        public string Formula => Parent.Cells[FirstRowIndex, FirstColumnIndex].Formula;

        /// <summary>The style a cell of the block is written with: its own, else the block's first cell's; null when both are default.</summary>
        internal CellStyle StyleResolved(int row, int column)
        {
            var cell = Parent.Cells[row, column];
            if (!cell.IsStyleDefault)
                return cell.Style;
            var first = Parent.Cells[FirstRowIndex, FirstColumnIndex];
            return first.IsStyleDefault ? null : first.Style;
        }
    }

    internal sealed class MergedCellRangeCollection : List<MergedCellRange>
    {
        public System.Collections.ICollection Values => this;
    }

    public sealed class CellRangeEnumerator : IEnumerator<ExcelCell>
    {
        private readonly CellRange range;
        private int row, column;

        internal CellRangeEnumerator(CellRange range) { this.range = range; Reset(); }

        public ExcelCell Current { get; private set; }
        object IEnumerator.Current => Current;
        public int CurrentRow => Current.Row.Index;

        public bool MoveNext()
        {
            var rows = range.Parent.Rows;
            while (row <= range.LastRowIndex && row < rows.Count)
            {
                while (++column <= range.LastColumnIndex)
                    if (rows[row].TryGetCell(column) is ExcelCell c)
                    {
                        Current = c;
                        return true;
                    }
                row++;
                column = range.FirstColumnIndex - 1;
            }
            return false;
        }

        public void Reset() { row = range.FirstRowIndex; column = range.FirstColumnIndex - 1; Current = null; }
        public void Dispose() { }
    }
}
