/*
 * Lists five underline styles; the two accounting members jump to 33 and 34.
 */
namespace GemBox.Spreadsheet
{
	public enum UnderlineStyle
	{
		None = 0,
		Single = 1,
		Double = 2,
		SingleAccounting = 33,
		DoubleAccounting = 34,
	}
}
