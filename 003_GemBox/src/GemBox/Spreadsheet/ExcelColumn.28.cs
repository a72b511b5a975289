/*
 * Nests a cell collection inside the column class; it passes its first and last bounds to the
 * shared base and keeps its owning column.
 */
namespace GemBox.Spreadsheet;

/// <summary>
/// Represents a column in the worksheet.
/// </summary>
public sealed class ExcelColumn : ExcelColumnRowBase
{
    private sealed class ColumnCellCollection : CellCollectionBase
    {
        private readonly ExcelColumn column;

        public ColumnCellCollection(ExcelColumn column, int first, int last)
            : base(first, last)
        {
            this.column = column;
        }
    }
}
