/*
 * Lists three time units, Days, Months and Years, with Days at 0.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum TimeUnit
	{
		Days = 0,
		Months = 1,
		Years = 2,
	}
}
