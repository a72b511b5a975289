/*
 * Tells category, date and value axes apart by the integers 0 to 2.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum AxisType
	{
		Category = 0,
		Date = 1,
		Value = 2,
	}
}
