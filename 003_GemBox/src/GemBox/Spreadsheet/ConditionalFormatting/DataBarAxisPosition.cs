/*
 * Lists three data bar axis placements; Automatic at 0 is the default.
 */
namespace GemBox.Spreadsheet.ConditionalFormatting
{
	public enum DataBarAxisPosition
	{
		Automatic = 0,
		Midpoint = 1,
		None = 2,
	}
}
