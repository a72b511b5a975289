#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies the unit of measure for the given data.
	/// </summary>
	internal enum XGraphicsUnit
	{
		/// <summary>
		/// Specifies the point (1/72 inch) as the unit of measure.
		/// </summary>
		Point,

		/// <summary>
		/// Specifies the inch as the unit of measure.
		/// </summary>
		Inch,

		/// <summary>
		/// Specifies the millimeter as the unit of measure.
		/// </summary>
		Millimeter,

		/// <summary>
		/// Specifies the centimeter as the unit of measure.
		/// </summary>
		Centimeter,

		/// <summary>
		/// Specifies the pixel (1/96 inch) as the unit of measure.
		/// </summary>
		Presentation,
	}
}
