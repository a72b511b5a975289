/*
 * A private nested item type of ExcelColumn passes value and index2 to its gky base and stores the
 * owning column in aysn.
 */
using System.Reflection;

namespace GemBox.Spreadsheet
{
    public sealed partial class ExcelColumn : ExcelColumnRowBase
	{
		[DefaultMember( "Item" )]
		private sealed class ColumnIndexedItems : gky
		{
			public ColumnIndexedItems(ExcelColumn owner, int value, int index2) : base(value, index2)
			{
				this.aysn = owner;
			}
		}
	}
}
