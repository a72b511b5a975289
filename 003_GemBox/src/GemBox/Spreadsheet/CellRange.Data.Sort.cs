/*
 * Sorts the rows of a cell range in place. It first rejects merged cells and out-of-range column
 * keys. It then gathers the worksheet rows inside the range that hold data and orders them with
 * RowComparer. Each sorted row's slice of columns is written back into consecutive rows starting
 * at the range's first row, and the rows left over below are cleared. RowComparer keeps the
 * range's first column and the sort keys, and starts comparing at key 0.
 */
#region Imports      

using System;
using System.Collections.Generic;

#endregion

namespace GemBox.Spreadsheet
{
    internal static partial class CellRangeSorter
    {
        public static void Sort(CellRange cellRange, IList<SortDescription> sortDescriptions)
        {
            int i;
            if (cellRange.IsAnyCellMerged)
                throw new InvalidOperationException("Cannot sort merged cells.");

            foreach (SortDescription sortDescription in sortDescriptions)
            {
                if (sortDescription == null)
                {
                    throw new ArgumentException("Sort description must not be null.");
                }

                if (sortDescription.ColumnRangeIndex < 0 || sortDescription.ColumnRangeIndex >= cellRange.Width)
                {
                    throw new ArgumentException("Column range index must be a non-negative number less than range width.");
                }
            }

            // With no keys given, one description per range column is added to the caller's own
            // list, so every column acts as a key from left to right.
            if (sortDescriptions.Count == 0)
            {
                for (i = 0; i < cellRange.Width; i++)
                    sortDescriptions.Add(new SortDescription(i));
            }

            List<ExcelRow> rows = new List<ExcelRow>();

            //only rows w/cells can be sorted
            for (i = cellRange.FirstRowIndex; i <= Math.Min(cellRange.Parent.Rows.Count - 1, cellRange.LastRowIndex); i++)
            {
                ExcelRow row = cellRange.Parent.Rows[i];
                if (row.DataHandler.Get() != null)
                    rows.Add(row);
            }

            // Index of the last row holding data, taken before sorting reorders the list; it is -1
            // when no row has data, so the clearing loop does nothing.
            int maxRowIndex = (rows.Count > 0 ? rows[rows.Count - 1].Index : -1);

            rows.Sort(new RowComparer(cellRange.FirstColumnIndex, sortDescriptions));

            //set cell data after sorting
            List<IList<ExcelCellData>> cellsDataRange = rows.ConvertAll<IList<ExcelCellData>>(row => row.AllocatedCells.GetCellDataRange(cellRange.FirstColumnIndex, cellRange.LastColumnIndex));
            // All slices are read before any write, because the target rows are often the same
            // rows being read. Example: range rows 5-9 with data only in rows 6 and 8 writes the
            // two sorted slices into rows 5 and 6, then clears rows 7 and 8.
            for (int cellIndex = 0; cellIndex < rows.Count; cellIndex++)
                cellRange.Parent.Rows[cellRange.FirstRowIndex + cellIndex].AllocatedCells.SetCellDataRange(cellsDataRange[cellIndex], cellRange.FirstColumnIndex, cellRange.LastColumnIndex);

            //clear cell data after sorted range
            for (int cellIndex = cellRange.FirstRowIndex + rows.Count; cellIndex <= maxRowIndex; cellIndex++)
                cellRange.Parent.Rows[cellIndex].AllocatedCells.ClearCellDataRange(cellRange.FirstColumnIndex, cellRange.LastColumnIndex);
        }
        
        partial struct RowComparer : IComparer<ExcelRow>
        {
            readonly int firstColumnInRangeIndex;
            readonly IList<SortDescription> sortDescriptions;

            public RowComparer(int firstColumnIndex, IList<SortDescription> sortDescriptions)
            {
                this.firstColumnInRangeIndex = firstColumnIndex;
                this.sortDescriptions = sortDescriptions;
            }

            #region IComparer<ExcelRow> Members

            public int Compare(ExcelRow x, ExcelRow y)
            {
                return CompareCellData(x, y, 0);
            }

            #endregion
        }
    }
}
