/*
 * Row cell collection that stores its owning row and hands the first and last row indexes to the
 * base indexed collection.
 */
using System.Reflection;

namespace GemBox.Spreadsheet
{
    public sealed partial class ExcelRow : ExcelColumnRowBase
    {
        [DefaultMember("Item")]
        sealed class ExcelRowCells : IndexedCollection
        {
            public ExcelRowCells(ExcelRow row, int firstRowIndex, int lastRowIndex)
                : base(firstRowIndex, lastRowIndex)
            {
                // Keeps the owning row, so this collection is tied to one row instance.
                this.row = row;
            }
        }
    }
}
