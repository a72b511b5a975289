/*
 * Lists ten relative date operators from Yesterday to NextMonth, numbered 0 to 9, with Yesterday
 * as the default.
 */
namespace GemBox.Spreadsheet.ConditionalFormatting
{
	public enum ContainDateOperator
	{
		Yesterday = 0,
		Today = 1,
		Tomorrow = 2,
		Last7Days = 3,
		LastWeek = 4,
		ThisWeek = 5,
		NextWeek = 6,
		LastMonth = 7,
		ThisMonth = 8,
		NextMonth = 9,
	}
}
