using GemBox.Pdf.External.Svg.Transforms;

namespace GemBox.Pdf.External.Svg
{
    /// <summary>
	/// Specifies that this object may have transformations attached to.
	/// </summary>
	internal interface ISvgTransformable
	{
		/// <summary>
		/// Gets or sets the <see cref="SvgTransformCollection"/>
		/// </summary>
		/// <value>SvgTransformCollection</value>
		SvgTransformCollection Transforms { get; set; }
        /// <summary>
        /// Get the transforms on each object and push them into the renderer.
        /// </summary>
        /// <param name="renderer"><see cref="ISvgRenderer"/> to impliment with</param>
        void PushTransforms(ISvgRenderer renderer);

        /// <summary>
        /// Pop transformations off the renderer
        /// </summary>
        void PopTransforms(ISvgRenderer renderer);
	}
}
