/*
 * Lists the colour matrix kinds; conversion goes through the type converter named in the
 * attribute.
 */
using System.ComponentModel;


namespace External.Svg.FilterEffects
{
	[TypeConverter(typeof(SvgColourMatrixTypeConverter))]
	internal enum SvgColourMatrixType
	{
		Matrix,
		Saturate,
		HueRotate,
		LuminanceToAlpha
	}
}
