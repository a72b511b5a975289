/*
 * Exposes a window of a column's cells, from a start row over a given length, as a list of cell
 * contents, offset by the window's start.
 */
using System;

namespace GemBox.Spreadsheet {
    /// <summary>
    /// Represents a collection of cells in the worksheet column
    /// </summary>
    public sealed partial class ExcelColumn : ExcelColumnRowBase {
        #region Cells collection

        private sealed class ColumnCellCollection : CellRangeListBase {
            private readonly ExcelColumn column;

            public ColumnCellCollection(ExcelColumn column, int rowIndex, int count)
                : base(rowIndex, count) {
                this.column = column;
            }

            public override int Count {
                // The window is clamped to the cells the column holds. With 10 cells, start 8 and
                // length 5, this yields min(2, 5) = 2; a start of 12 yields 0.
                get { return Math.Min(Math.Max(column.GetCellCount() - GetStartIndex(), 0), GetLength()); }
            }

            public override CellContent this[int index] {
                get { return column.Cells[GetStartIndex() + index].GetCellData().GetContent(); }
            }
        }

        #endregion
    }
}
