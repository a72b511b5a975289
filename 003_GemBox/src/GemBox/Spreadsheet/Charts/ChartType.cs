/*
 * Lists nine chart kinds numbered 0 to 8; Column is the default.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum ChartType
	{
		Column = 0,
		Bar = 1,
		Line = 2,
		Area = 3,
		Pie = 4,
		Combo = 5,
		Scatter = 6,
		Doughnut = 7,
		Radar = 8,
	}
}
