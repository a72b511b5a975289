/*
 * Column cell collection that stores its owning column and hands the first and last column indexes
 * to the base indexed collection.
 */
using System.Reflection;

namespace GemBox.Spreadsheet
{
    public sealed partial class ExcelColumn : ExcelColumnRowBase
    {
        [DefaultMember("Item")]
        sealed class ExcelColumnCells : IndexedCollection
        {
            public ExcelColumnCells(ExcelColumn column, int firstColumnIndex, int lastColumnIndex)
                : base(firstColumnIndex, lastColumnIndex)
            {
                // Keeps the owning column, so this collection is tied to one column instance.
                this.column = column;
            }
        }
    }
}
