/*
 * Nests a cell range type in ExcelColumn that passes its first and last indexes to hm and keeps
 * the column in bedk.
 */
namespace GemBox.Spreadsheet
{
    public sealed class ExcelColumn : ExcelColumnRowBase
    {
        [System.Reflection.DefaultMember("Item")]
        private sealed class ColumnCellRange : hm
        {
            public ColumnCellRange(ExcelColumn column, int firstIndex, int lastIndex) : base(firstIndex, lastIndex)
            {
                bedk = column;
            }
        }
    }
}
