/*
 * Lists three data bar directions; Context at 0 is the default value.
 */
namespace GemBox.Spreadsheet.ConditionalFormatting
{
	public enum DataBarDirection
	{
		Context = 0,
		LeftToRight = 1,
		RightToLeft = 2,
	}
}
