/*
 * Holds two chart element layout modes; Factor at 0 is the default.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum ChartElementLayoutMode
	{
		Factor = 0,
		Edge = 1,
	}
}
