/*
 * Lists four series grouping styles; Standard at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum ChartGrouping
	{
		Standard = 0,
		Clustered = 1,
		Stacked = 2,
		PercentStacked = 3,
	}
}
