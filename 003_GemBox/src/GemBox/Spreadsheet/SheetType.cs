/*
 * Holds two sheet kinds; Worksheet at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum SheetType
	{
		Worksheet = 0,
		Chart = 1,
	}
}
