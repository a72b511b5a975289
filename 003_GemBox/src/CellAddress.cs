/*
 * Holds a zero-based row and column pair for a sheet cell that never changes after construction.
 * It can be built from indexes, from text whose leading non-digit part names the column and whose
 * rest is a one-based row, from an AreaReference, from another address or from an NPOI cell.
 * Ordering is by row, then by column, and FormatAddress turns the pair back into text.
 */
using System;
using System.Diagnostics;

internal sealed class CellAddress : IComparable<CellAddress>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int rowIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int columnIndex;

    public CellAddress(int row, int column)
    {
        rowIndex = row;
        columnIndex = column;
    }

    public CellAddress(string str)
    {
        // Scans to the first digit; everything before it becomes the upper-cased column name and
        // the rest is the row. For "b12" the column text is "B" and the row text is "12", so
        // rowIndex becomes 11. With no digit at all, the row text is empty and int.Parse throws
        // FormatException.
        var length = str.Length;
        var i = 0;
        while (i < length)
        {
            if (char.IsDigit(str[i]))
            {
                break;
            }

            i++;
        }

        string columnName = str.Substring(0, i).ToUpperInvariant();
        string rowText = str.Substring(i);
        rowIndex = int.Parse(rowText) - 1;
        columnIndex = AreaReference.bbxe(columnName);
    }

    public CellAddress(AreaReference cellReference)
        : this(cellReference.bbwz(), (int)cellReference.bbxa())
    {
    }

    public CellAddress(CellAddress reference)
        : this(reference.GetRow(), reference.GetColumn())
    {
    }

    public CellAddress(External.NPOI.SS.UserModel.ICell cell)
        : this(cell.RowIndex, cell.ColumnIndex)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly CellAddress Origin = new CellAddress(0, 0);

    public int GetRow()
    {
        return rowIndex;
    }

    public int GetColumn()
    {
        return columnIndex;
    }

    public int CompareTo(CellAddress other)
    {
        // The row decides first: (2,5) sorts before (3,0) because 2 - 3 = -1.
        var num = rowIndex - other.rowIndex;
        if (num != 0)
        {
            return num;
        }

        num = columnIndex - other.columnIndex;
        if (num != 0)
        {
            return num;
        }

        return 0;
    }

    public override bool Equals(object obj)
    {
        if (this == obj)
        {
            return true;
        }

        if (!(obj is CellAddress other))
        {
            return false;
        }

        if (rowIndex == other.rowIndex)
        {
            return columnIndex == other.columnIndex;
        }

        return false;
    }

    public override int GetHashCode()
    {
        return rowIndex + columnIndex << 16;
    }

    public override string ToString()
    {
        return FormatAddress();
    }

    public string FormatAddress()
    {
        return AreaReference.bbxi(columnIndex) + (rowIndex + 1).ToString();
    }
}
