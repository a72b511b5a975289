/*
 * Lists three form control selection modes; Single at 0 is the default.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum FormControlSelectionType
	{
		Single = 0,
		Multi = 1,
		Extend = 2,
	}
}
