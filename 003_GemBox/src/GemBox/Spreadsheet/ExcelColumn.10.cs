/*
 * Declares the column type, whose nested range class ties a first-to-last span to the column that
 * created it.
 */
using System.Diagnostics.CodeAnalysis;
using bea69c4f5e40cc41;
using d94d45e2c4b20ff4;
using e71c4969e2795abd;
using g5e21a28b2900a04c;
using ge8e810e7389ce54d;
using gf727f366e8289a51;
using gfbbe81b80fca54cd;
using GemBox.Spreadsheet;
using System.Reflection;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Represents a column.
    /// </summary>
    public sealed class ExcelColumn : ExcelColumnRowBase
    {
        /// <summary>
        /// DefaultMember makes reflection treat Item as the default member.
        /// </summary>
        [DefaultMember("Item")]
        private sealed class ColumnCellRange : oo
        {
            public ColumnCellRange(ExcelColumn column, int first, int last) :
                    base(first, last)
            {
                // The column is stored in bebg after the base constructor has run with the bounds.
                bebg = column;
            }
        }
    }
}
