/*
 * Text path spacing modes; Exact is zero, so it is the default.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgTextPathSpacingConverter))]
	internal enum SvgTextPathSpacing
	{
        Exact,
        Auto
	}
}
