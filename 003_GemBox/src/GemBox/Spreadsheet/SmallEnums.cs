// Small enums whose members their callers show: the kind of a typed cell value.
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
