/*
 * Lists four tick mark styles; None at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum TickMarkType
	{
		None = 0,
		Inside = 1,
		Outside = 2,
		Cross = 3,
	}
}
