/*
 * Lists three script positions; Normal at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum ScriptPosition
	{
		Normal = 0,
		Superscript = 1,
		Subscript = 2,
	}
}
