/*
 * Lists three ways to plot empty cells; Zero is the default member.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum EmptyCellDisplayMode
	{
		Zero = 0,
		Gaps = 1,
		ConnectDataPointsWithLine = 2,
	}
}
