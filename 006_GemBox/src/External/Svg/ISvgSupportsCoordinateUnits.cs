namespace External.Svg;

/// <summary>
/// Interface for elements that needs coordinate units.
/// </summary>
[System.Obsolete("ISvgSupportsCoordinateUnits will be removed.")]
internal interface ISvgSupportsCoordinateUnits
{
	/// <summary>
	/// Coordinate units.
	/// </summary>
	SvgCoordinateUnits GetUnits();
}
