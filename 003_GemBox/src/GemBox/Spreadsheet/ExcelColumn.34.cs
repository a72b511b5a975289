/*
 * Creates a column's cell span: the base class takes the start and end bounds, and the span keeps
 * its owning column.
 */
namespace GemBox.Spreadsheet
{
    public sealed partial class ExcelColumn : ExcelColumnRowBase
    {
        private sealed partial class ColumnSpan : CellSpan
        {
            public ColumnSpan(ExcelColumn column, int start, int end)
                : base(start, end)
            {
                this.column = column;
            }
        }
    }
}
