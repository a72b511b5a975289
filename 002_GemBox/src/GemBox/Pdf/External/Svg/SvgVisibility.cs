/*
 * Visibility values Visible, Hidden and Inherit, numbered 0 to 2.
 */
namespace GemBox.Pdf.External.Svg
{
	internal enum SvgVisibility
	{
		Visible = 0,
		Hidden = 1,
		Inherit = 2
	}
}
