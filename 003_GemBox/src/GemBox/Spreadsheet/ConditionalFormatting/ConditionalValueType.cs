/*
 * Lists eight conditional value kinds; None at 0 is the default value.
 */
namespace GemBox.Spreadsheet.ConditionalFormatting
{
	public enum ConditionalValueType
	{
		None = 0,
		Lowest = 1,
		Highest = 2,
		Automatic = 3,
		Number = 4,
		Percent = 5,
		Formula = 6,
		Percentile = 7,
	}
}
