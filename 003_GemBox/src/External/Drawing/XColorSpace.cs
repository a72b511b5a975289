#pragma warning disable

namespace External.Drawing
{
	/// <summary>
	/// Specifies the document color space for a XColor.
	/// </summary>
	internal enum XColorSpace
	{
		/// <summary>
		/// Specifies a RGB color space.
		/// </summary>
		Rgb,

		/// <summary>
		/// Specifies a CMYK color space
		/// </summary>
		Cmyk,

		/// <summary>
		/// Specifies a GrayScale color space.
		/// </summary>
		GrayScale,
	}
}
