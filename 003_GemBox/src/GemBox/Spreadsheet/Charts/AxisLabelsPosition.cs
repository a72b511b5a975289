/*
 * Sets where axis labels go; None at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum AxisLabelsPosition
	{
		None = 0,
		NextToAxis = 1,
		Low = 2,
		High = 3,
	}
}
