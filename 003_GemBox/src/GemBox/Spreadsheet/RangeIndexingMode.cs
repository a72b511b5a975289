/*
 * Lists three range indexing modes; Rectangular at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum RangeIndexingMode
	{
		Rectangular = 0,
		Horizontal = 1,
		Vertical = 2,
	}
}
