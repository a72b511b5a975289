/*
 * Lists five compound line styles; Single at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum LineCompoundType
	{
		Single = 0,
		Double = 1,
		ThickThin = 2,
		ThinThick = 3,
		Triple = 4,
	}
}
