/*
 * Coordinate unit modes: 0 for ObjectBoundingBox and 1 for UserSpaceOnUse, with a text converter.
 */
using System.ComponentModel;

namespace GemBox.Pdf.External.Svg
{
	[TypeConverter(typeof(SvgCoordinateUnitsConverter))]
	internal enum SvgCoordinateUnits
	{
		ObjectBoundingBox = 0,
		UserSpaceOnUse = 1
	}
}
