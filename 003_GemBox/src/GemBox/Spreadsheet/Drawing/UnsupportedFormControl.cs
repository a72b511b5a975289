/*
 * An ExcelFormControl that only reports its type as FormControlType.Unknown.
 */
namespace GemBox.Spreadsheet.Drawing;

internal class UnsupportedFormControl : ExcelFormControl
{
	public override FormControlType FormControlType { get; } = FormControlType.Unknown;
}
