namespace GemBox.Pdf.External.Svg.DataTypes
{
	using System.ComponentModel;

	/// <summary>
	/// Defines the possible values for the markerUnits attribute.
	/// </summary>
	[TypeConverter(typeof(SvgMarkerUnitsConverter))]
	internal enum SvgMarkerUnits
	{
		/// <summary>
		/// Corresponds to value strokeWidth.
		/// </summary>
		StrokeWidth,

		/// <summary>
		/// Corresponds to value userSpaceOnUse.
		/// </summary>
		UserSpaceOnUse,
	}
}
