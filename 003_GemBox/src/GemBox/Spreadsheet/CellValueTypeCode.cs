// Enum whose members its callers show: the kind of a typed cell value.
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
