using System;

namespace GemBox.Pdf.External.Svg
{
	/// <summary>
	/// Specifies that this object has coordinate units.
	/// </summary>
	[Obsolete("ISvgSupportsCoordinateUnits will be removed.")]
	internal interface ISvgSupportsCoordinateUnits
	{
		/// <summary>
		/// Gets the <see cref="SvgCoordinateUnits"/>
		/// </summary>
		/// <returns>Units</returns>
		SvgCoordinateUnits GetUnits();
	}
}
