/*
 * Declares a private accessor that covers an index range from firstIndex to lastIndex and keeps
 * the column it was made for in bdnp.
 */
namespace GemBox.Spreadsheet
{
    public sealed class ExcelColumn : ExcelColumnRowBase
    {
        [global::System.Reflection.DefaultMemberAttribute("Item")]
        private sealed class ColumnRangeAccessor : CellIndexerBase
        {
            public ColumnRangeAccessor(ExcelColumn column, int firstIndex, int lastIndex) : base(firstIndex, lastIndex)
            {
                bdnp = column;
            }
        }
    }
}
