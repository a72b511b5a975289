/*
 * Holds two layout targets; an unset field reads as Inner, not Outer.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum ChartElementLayoutTarget
	{
		Inner = 0,
		Outer = 1,
	}
}
