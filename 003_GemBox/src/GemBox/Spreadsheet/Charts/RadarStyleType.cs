/*
 * Lists three radar chart styles; Standard at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Charts
{
	public enum RadarStyleType
	{
		Standard = 0,
		Marker = 1,
		Filled = 2,
	}
}
