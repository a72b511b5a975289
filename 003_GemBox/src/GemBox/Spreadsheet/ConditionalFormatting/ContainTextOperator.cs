/*
 * Lists four text match operators; Contains at 0 is the default value.
 */
namespace GemBox.Spreadsheet.ConditionalFormatting
{
	public enum ContainTextOperator
	{
		Contains = 0,
		NotContains = 1,
		BeginsWith = 2,
		EndsWith = 3,
	}
}
