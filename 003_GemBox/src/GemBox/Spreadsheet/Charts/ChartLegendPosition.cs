/*
 * Lists five legend positions; a zero-initialized field gives Right, not Top.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum ChartLegendPosition
	{
		Right = 0,
		Top = 1,
		Bottom = 2,
		Left = 3,
		TopRight = 4,
	}
}
