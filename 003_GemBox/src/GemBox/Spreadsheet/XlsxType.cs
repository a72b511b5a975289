/*
 * Lists four Xlsx-family file types; Xlsx at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum XlsxType
	{
		Xlsx = 0,
		Xlsm = 1,
		Xltx = 2,
		Xltm = 3,
	}
}
