/*
 * Font variant values Normal, SmallCaps and Inherit, with a text converter.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgFontVariantConverter))]
	internal enum SvgFontVariant
	{
		Normal = 0,
		SmallCaps = 1,
		Inherit = 2
	}
}
