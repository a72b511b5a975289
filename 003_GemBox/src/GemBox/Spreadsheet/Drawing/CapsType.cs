/*
 * Lists three capitalization options; None at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum CapsType
	{
		None = 0,
		Small = 1,
		All = 2,
	}
}
