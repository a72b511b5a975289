/*
 * Lists three sheet visibility levels; Visible at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum SheetVisibility
	{
		Visible = 0,
		Hidden = 1,
		VeryHidden = 2,
	}
}
