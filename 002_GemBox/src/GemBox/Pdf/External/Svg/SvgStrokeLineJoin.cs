/*
 * Line join styles; Inherit is zero, then Miter, Round and Bevel follow as 1 to 3.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgStrokeLineJoinConverter))]
	internal enum SvgStrokeLineJoin
	{
		Inherit = 0,
		Miter = 1,
		Round = 2,
		Bevel = 3
	}
}
