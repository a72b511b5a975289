/*
 * Lists eight conditional format kinds numbered 0 to 7; ColorScale is the default.
 */
namespace GemBox.Spreadsheet.ConditionalFormatting
{
	public enum FormatConditionType
	{
		ColorScale = 0,
		DataBar = 1,
		IconSet = 2,
		Contain = 3,
		TopOrBottomRanked = 4,
		AboveOrBelowAverage = 5,
		UniqueOrDuplicate = 6,
		Formula = 7,
	}
}
