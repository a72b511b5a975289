namespace GemBox.Pdf.External.Svg
{
	/// <summary>
	/// Specifies SVG version.
	/// </summary>
	internal enum SvgVersion
	{
		/// <summary>
		/// SVG 1.1 standard.
		/// </summary>
		Svg11,
		/// <summary>
		/// SVG 2.0 standard.
		/// </summary>
		Svg20
	}
}
