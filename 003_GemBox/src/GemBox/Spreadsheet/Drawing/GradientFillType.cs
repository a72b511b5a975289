/*
 * Lists four gradient fill shapes; Linear at 0 is the default value.
 */
namespace GemBox.Spreadsheet.Drawing
{
	public enum GradientFillType
	{
		Linear = 0,
		Radial = 1,
		Rectangular = 2,
		Path = 3,
	}
}
