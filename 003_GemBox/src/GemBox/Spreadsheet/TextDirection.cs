/*
 * Lists three text directions; Context at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum TextDirection
	{
		Context = 0,
		LeftToRight = 1,
		RightToLeft = 2,
	}
}
