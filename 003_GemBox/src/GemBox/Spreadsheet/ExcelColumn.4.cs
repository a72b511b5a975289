/*
 * Defines a private span type inside ExcelColumn that passes its first and last bounds to ibp and
 * keeps the column it belongs to.
 */
using System.Reflection;

namespace GemBox.Spreadsheet
{
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
        [DefaultMember("Item")]
        private sealed class ColumnSpan : ibp
        {

            public ColumnSpan(ExcelColumn column, int first, int last) : base(first, last)
            {
                bfml = column;
            }
        }
	}
}
