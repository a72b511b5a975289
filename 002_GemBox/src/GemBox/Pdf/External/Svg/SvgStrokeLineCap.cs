/*
 * Line cap styles; Inherit is zero, and Butt, Round and Square follow as 1 to 3.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgStrokeLineCapConverter))]
	internal enum SvgStrokeLineCap
	{
		Inherit = 0,
		Butt = 1,
		Round = 2,
		Square = 3
	}
}
