/*
 * Creates a row's cell span: the base class takes the start and end bounds, and the span keeps its
 * owning row.
 */
namespace GemBox.Spreadsheet
{
    public sealed partial class ExcelRow : ExcelColumnRowBase
    {
        private sealed partial class RowSpan : CellSpan
        {
            public RowSpan(ExcelRow row, int start, int end)
                : base(start, end)
            {
                this.row = row;
            }
        }
    }
}
