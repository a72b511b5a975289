namespace GemBox.Pdf.External.Svg
{
	/// <summary>
	/// ViewBox maps content into the viewport, AspectRatio controls how it fits, and Overflow
	/// decides whether anything outside is shown.
	/// </summary>
	internal interface ISvgViewPort
	{
        /// <summary>
        /// Gets or sets the <see cref="SvgViewBox"/>
        /// </summary>
        /// <value>ViewBox</value>
        SvgViewBox ViewBox { get; set; }
		/// <summary>
		/// Gets or sets the <see cref="SvgAspectRatio"/>.
		/// </summary>
		/// <value>SvgAspectRatio</value>
		SvgAspectRatio AspectRatio { get; set; }
		/// <summary>
		/// Gets or sets the type of overflow to use.
		/// </summary>
		/// <value>SvgOverflow</value>
		/// <remarks>
		/// SVG allows for overflow in elements. Mainly used for viewports and the like.
		/// </remarks>
		SvgOverflow Overflow { get; set; }
	}
}
