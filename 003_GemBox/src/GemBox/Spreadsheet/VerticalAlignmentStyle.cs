/*
 * Lists five vertical alignments; Top at 0 is the default value.
 */
namespace GemBox.Spreadsheet
{
	public enum VerticalAlignmentStyle
	{
		Top = 0,
		Center = 1,
		Bottom = 2,
		Justify = 3,
		Distributed = 4,
	}
}
