/*
 * Reports true only when the file has source info and the given xlsx type is set, non-default and
 * not Xltx.
 */
using GemBox.Spreadsheet;

internal static class ExcelFileExtensions
{
	public static bool IsValidXlsxType(this ExcelFile @this, XlsxType? type)
	{
		if (@this.SourceInfo == null) return false;
		if (!type.HasValue) return false;
		if (type.Value == default(XlsxType) || type.Value == XlsxType.Xltx) return false;
		return true;
	}
}
