/*
 * Selects SVG coordinate systems, either the object bounding box or user space on use.
 */
namespace External.Svg;

/// <summary>
/// Coordinate Units.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(SvgCoordinateUnitsConverter))]
internal enum SvgCoordinateUnits
{
    ObjectBoundingBox,

    UserSpaceOnUse
}
