/*
 * Nests a private collection that keeps its owning column and passes both integer arguments
 * unchanged to its base constructor.
 */
namespace GemBox.Spreadsheet
{
	public sealed class ExcelColumn : ExcelColumnRowBase
	{
		[System.Reflection.DefaultMemberAttribute("Item")]
		private sealed class ExcelColumnCollection : FillableCollection
		{
			public ExcelColumnCollection(ExcelColumn ExcelColumn, int plotAreaIndexInGrouping, int seriesCount)
				: base(plotAreaIndexInGrouping, seriesCount)
			{
				this.owner = ExcelColumn;
			}
		}
	}
}
