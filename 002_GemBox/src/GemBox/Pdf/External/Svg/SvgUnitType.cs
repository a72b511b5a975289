/*
 * Length unit kinds, from unitless None through pixels, font-relative units and percentage to
 * absolute units.
 */
namespace GemBox.Pdf.External.Svg
{
	internal enum SvgUnitType
    {
        None,
        Pixel,
		Em,
		Ex,
		Percentage,
		User,
		Inch,
		Centimeter,
		Millimeter,
		Pica,
		Point
	}
}
