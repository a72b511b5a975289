/*
 * Lists six line arrow styles; NoArrow at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum LineArrowType
	{
		NoArrow = 0,
		Arrow = 1,
		OpenArrow = 2,
		StealthArrow = 3,
		DiamondArrow = 4,
		OvalArrow = 5,
	}
}
