/*
 * Supplies constructors for the nested cell collections of ExcelColumn and ExcelRow; each hands
 * its index range to CellCollectionBase and records the column or row it was built for.
 */
using GemBox.Spreadsheet;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet
{
    public sealed partial class ExcelColumn : ExcelColumnRowBase
    {
        private sealed partial class ColumnCellCollection : CellCollectionBase
        {
            /// <summary>
            /// The first and last index go to the base class unchanged, and the column is stored
            /// only after that base constructor has run.
            /// </summary>
            public ColumnCellCollection(ExcelColumn column, int firstIndex, int lastIndex) : base(firstIndex, lastIndex)
            {
                aeti = column;
            }
        }
    }

    public sealed partial class ExcelRow : ExcelColumnRowBase
    {
        private sealed partial class RowCellCollection : CellCollectionBase
        {
            public RowCellCollection(ExcelRow row, int firstIndex, int lastIndex) : base(firstIndex, lastIndex)
            {
                afgw = row;
            }
        }
    }
}
