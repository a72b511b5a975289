/*
 * Overflow modes; Hidden is zero, so an unset value reads as Hidden.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgOverflowConverter))]
	internal enum SvgOverflow
	{
		Hidden = 0,
		Inherit = 1,
		Auto = 2,
		Visible = 3,
		Scroll = 4
	}
}
