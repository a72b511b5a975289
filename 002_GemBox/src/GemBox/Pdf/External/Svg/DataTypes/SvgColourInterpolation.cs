/*
 * Colour interpolation values, with string conversion delegated to SvgColourInterpolationConverter
 * through the TypeConverter attribute.
 */
namespace GemBox.Pdf.External.Svg.DataTypes
{
	using System.ComponentModel;

	[TypeConverter(typeof(SvgColourInterpolationConverter))]
	internal enum SvgColourInterpolation
	{
		Auto,
		SRGB,
		LinearRGB,
		Inherit
	}
}
