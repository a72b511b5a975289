using System;
using System.Collections.Generic;
using External.NPOI.SS.UserModel;

/// <summary>
/// Cell cache for front loading of cells in sheet rendering.
/// </summary>
internal sealed class CellOverlaySheet : ISheet
{
    private ISheet source;
    private Dictionary<CellKey, CachedCellValue> cells;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="source">Worksheet to cache from.</param>
    public CellOverlaySheet(ISheet source)
    {
        this.source = source;
        this.cells = new Dictionary<CellKey, CachedCellValue>();
    }

    /// <summary>
    /// Gets a cell at row, column or null.
    /// </summary>
    /// <param name="rowIndex">Row index in source worksheet</param>
    /// <param name="columnIndex">Column index in source worksheet</param>
    /// <returns>Cell or null.</returns>
    public CellReference GetCell(int rowIndex, int columnIndex)
    {
        CellKey cacheKey = new CellKey(rowIndex, columnIndex);

        CachedCellValue cachedCell = null;
        if (this.cells.ContainsKey(cacheKey))
        {
            cachedCell = this.cells[cacheKey];
        }

        if (cachedCell == null)
        {
            return this.source.GetCell(rowIndex, columnIndex);
        }

        return cachedCell;
    }

    /// <summary>
    /// Gets a cell at row, column or creates it to be returned to caller.
    /// </summary>
    /// <param name="rowIndex">Row index in source worksheet</param>
    /// <param name="columnIndex">Column index in source worksheet</param>
    /// <returns>Cached cell.</returns>
    public CachedCellValue GetOrCreateCell(int rowIndex, int columnIndex)
    {
        CellKey cacheKey = new CellKey(rowIndex, columnIndex);

        CachedCellValue cell = null;
        if (this.cells.ContainsKey(cacheKey))
        {
            cell = this.cells[cacheKey];
        }

        if (cell == null)
        {
            CellReference sourceCell = this.source.GetCell(rowIndex, columnIndex);
            if (sourceCell == null)
            {
                AreaReference cellReference = new AreaReference(rowIndex, columnIndex);
                throw new InvalidOperationException(StringTable.GetLabel(-535700841) + cellReference.ToAddress() + StringTable.GetLabel(-535700801));
            }

            cell = new CachedCellValue(this, sourceCell);

            if (this.cells.ContainsKey(cacheKey))
            {
                this.cells[cacheKey] = cell;
            }
            else
            {
                this.cells.Add(cacheKey, cell);
            }
        }

        return cell;
    }

    /// <summary>
    /// Visits each cached cell and copies the values and style to a new worksheet
    /// which can be rendered without a workbook or input file.
    /// </summary>
    /// <param name="outputSheet">Worksheet to copy to.</param>
    public void WriteToSheet(RowSource outputSheet)
    {
        CellKey[] keys = new CellKey[this.cells.Count];
        this.cells.Keys.CopyTo(keys, 0);
        Array.Sort(keys);

        for (int i = 0; i < keys.Length; i++)
        {
            CellKey key = keys[i];

            IRow row = outputSheet.GetRow(key.GetRow());
            if (row == null)
            {
                row = outputSheet.CreateRow(key.GetRow());
            }

            ICell newCell = row.GetCell(key.GetColumn());
            if (newCell == null)
            {
                newCell = row.CreateCell(key.GetColumn());
            }

            this.cells[key].WriteToCell(newCell);
        }
    }

    public int GetSheetIndex(ISheetCollection sheets)
    {
        return sheets.GetSheetIndex(this.source);
    }

    /// <summary>
    /// Cache key class.
    /// </summary>
    private sealed class CellKey : IComparable<CellKey>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int row;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int column;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="row">Row index to cache.</param>
        /// <param name="column">Column index to cache</param>
        public CellKey(int row, int column)
        {
            this.row = row;
            this.column = column;
        }

        /// <summary>
        /// Gets whether the object is equal.
        /// </summary>
        /// <param name="obj">Object to check equality against.</param>
        /// <returns>Whether the object is equal.</returns>
        public override bool Equals(object obj)
        {
            // The cast assumes obj is a CellKey; any other type throws instead of returning false.
            CellKey other = (CellKey)obj;

            return this.row == other.row && this.column == other.column;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return this.row ^ this.column;
        }

        /// <summary>
        /// Compares two objects.
        /// </summary>
        /// <param name="other">Object to compare to for sort.</param>
        /// <returns>Value indicating order.</returns>
        public int CompareTo(CellKey other)
        {
            int difference = this.row - other.row;
            if (difference != 0)
            {
                return difference;
            }

            return this.column - other.column;
        }

        public int GetRow()
        {
            return this.row;
        }

        public int GetColumn()
        {
            return this.column;
        }
    }
}
