namespace GemBox.Spreadsheet;

using System.Reflection;

/// <summary>
/// Represents a worksheet column. Column can span multiple consecutive columns.
/// </summary>
public sealed class ExcelColumn : ExcelColumnRowBase
{
    [DefaultMember("Item")]
    private sealed class ExcelColumnCells : CellRangeBase
    {
        /// <summary>
        /// Cells of one column, passing index and count to the base range and binding the range to
        /// the owning column.
        /// </summary>
        public ExcelColumnCells(ExcelColumn _item, int _index, int _count)
            : base(_index, _count) {
            bexo = _item;
        }
    }
}
