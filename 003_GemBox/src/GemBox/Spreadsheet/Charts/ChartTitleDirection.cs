/*
 * Lists four chart title directions; Horizontal at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum ChartTitleDirection
	{
		Horizontal = 0,
		Rotate90 = 1,
		Rotate270 = 2,
		Stacked = 3,
	}
}
