using System.Reflection;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents a node in the collection of columns from a single <see cref="ExcelWorksheet"/>.
    /// </summary>
    public sealed class ExcelColumn : ExcelColumnRowBase
    {
        /// <summary>
        /// Lets the cells be reached through an Item indexer.
        /// </summary>
        [System.Reflection.DefaultMember("Item")]
        private sealed class ColumnCells : cqz
        {
            /// <summary>
            /// The view spans cells from first to last within the given column.
            /// </summary>
            public ColumnCells(ExcelColumn column, int first, int last) : base(first, last)
            {
                bnvo = column;
            }
        }
    }
}
