namespace GemBox.Spreadsheet;

/// <summary>
/// Represents a row in the worksheet.
/// </summary>
public sealed partial class ExcelRow : ExcelColumnRowBase
{
    private sealed class RowCellCollection : CellCollectionBase
    {
        private readonly ExcelRow row;

        /// <summary>
        /// Cell collection bound to one row; it keeps that row and the first and last indexes.
        /// </summary>
        public RowCellCollection(ExcelRow row, int first, int last)
            : base(first, last)
        {
            this.row = row;
        }
    }
}
