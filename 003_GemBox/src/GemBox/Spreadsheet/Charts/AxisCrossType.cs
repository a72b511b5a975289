/*
 * Sets where an axis crosses; Automatic at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum AxisCrossType
	{
		Automatic = 0,
		Specific = 1,
		Maximum = 2,
	}
}
