/*
 * Lists seven contain-condition kinds; Value at 0 is the default member.
 */
namespace GemBox.Spreadsheet.ConditionalFormatting
{
	public enum ContainConditionType
	{
		Value = 0,
		Text = 1,
		Date = 2,
		Blanks = 3,
		NoBlanks = 4,
		Errors = 5,
		NoErrors = 6,
	}
}
