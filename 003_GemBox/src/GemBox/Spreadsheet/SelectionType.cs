/*
 * Holds two selection scopes; ActiveSheet at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum SelectionType
	{
		ActiveSheet = 0,
		EntireFile = 1,
	}
}
