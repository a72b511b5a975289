/*
 * Lists ten form control kinds; Unknown comes last at 9, so the default is Button.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum FormControlType
	{
		Button = 0,
		ComboBox = 1,
		CheckBox = 2,
		SpinButton = 3,
		ListBox = 4,
		OptionButton = 5,
		GroupBox = 6,
		Label = 7,
		ScrollBar = 8,
		Unknown = 9,
	}
}
