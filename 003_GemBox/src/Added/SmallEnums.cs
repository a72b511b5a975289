// Small enums whose members their callers show: the kind of a typed cell value, and the twelve theme colour slots in the order a theme lists them (dk1, lt1, dk2, lt2, accent1-6, hlink, folHlink).
namespace GemBox.Spreadsheet
{
	internal enum CellValueTypeCode
	{
		Blank,
		Number,
		String,
		Boolean
	}
}

namespace GemBox.Spreadsheet.Styles
{
	internal enum ThemeColorIndex
	{
		Dark1,
		Light1,
		Dark2,
		Light2,
		Accent1,
		Accent2,
		Accent3,
		Accent4,
		Accent5,
		Accent6,
		Hyperlink,
		FollowedHyperlink
	}
}
