/*
 * Mask types: Luminance is zero and therefore the default, Alpha is one, with a text converter.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgMaskTypeConverter))]
	internal enum SvgMaskType
	{
		Luminance = 0,
		Alpha = 1
	}
}
