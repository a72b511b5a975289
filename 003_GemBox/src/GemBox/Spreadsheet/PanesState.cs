/*
 * Lists three pane states; Frozen at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum PanesState
	{
		Frozen = 0,
		FrozenSplit = 1,
		Split = 2,
	}
}
