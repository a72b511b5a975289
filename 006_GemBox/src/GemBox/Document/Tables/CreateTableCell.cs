/*
 * Defines a callback that supplies the cell for a given row and column.
 */
#pragma warning disable 1591
using GemBox.Document.Tracking;

namespace GemBox.Document.Tables
{
    public delegate TableCell CreateTableCell(int rowIndex, int columnIndex);
}
