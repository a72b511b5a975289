namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies how the gradient color fill is actually shaded.
	/// </summary>
	public enum GradientShadingStyle
	{
		/// <summary>
		/// No gradient color fill effect, i.e. the gradient fill should appear as having no fill.
		/// </summary>
		None,

		/// <summary>
		/// The gradient color fill is shaded from left to right and where the first stop position is lighter.
		/// </summary>
		HorizontalHigh,

		/// <summary>
		/// The gradient color fill is shaded from left to right and where the last stop position is lighter.
		/// </summary>
		HorizontalLow,

		/// <summary>
		/// The gradient color fill is shaded from left to right and where both the first half and the second half are shades of the appropriate stop colors.
		/// </summary>
		Horizontal,

		/// <summary>
		/// Vertical low.
		/// </summary>
		VerticalLow,

		/// <summary>
		/// Vertical high.
		/// </summary>
		VerticalHigh,

		/// <summary>
		/// Vertical.
		/// </summary>
		Vertical,

		/// <summary>
		/// Diagonal up high.
		/// </summary>
		DiagonalUpHigh,

		/// <summary>
		/// Diagonal up low.
		/// </summary>
		DiagonalUpLow,

		/// <summary>
		/// Diagonal up.
		/// </summary>
		DiagonalUp,

		/// <summary>
		/// Diagonal down high.
		/// </summary>
		DiagonalDownHigh,

		/// <summary>
		/// Diagonal down low.
		/// </summary>
		DiagonalDownLow,

		/// <summary>
		/// Diagonal down.
		/// </summary>
		DiagonalDown,

		/// <summary>
		/// The gradient color fill is shaded from top-left corner to bottom-right corner where the color stop with index 0 is at the top-left corner and the color stop with index 1 is at the bottom-right corner.
		/// </summary>
		FromTopLeftCorner,

		/// <summary>
		/// The gradient color fill is shaded from top-right corner to bottom-left corner where the color stop with index 0 is at the top-right corner and the color stop with index 1 is at the bottom-left corner.
		/// </summary>
		FromTopRightCorner,

		/// <summary>
		/// The gradient color fill is shaded from bottom-left corner to top-right corner where the color stop with index 0 is at the bottom-left corner and the color stop with index 1 is at the top-right corner.
		/// </summary>
		FromBottomLeftCorner,

		/// <summary>
		/// The gradient color fill is shaded from bottom-right corner to top-left corner where the color stop with index 0 is at the bottom-right corner and the color stop with index 1 is at the top-left corner.
		/// </summary>
		FromBottomRightCorner,

		/// <summary>
		/// The gradient color fill is shaded from center to all bounds of the filled region where the color stop with index 0 is at the center and the color stop with index 1 is at the bounds of the filled region.
		/// </summary>
		FromCenter,

		/// <summary>
		/// The gradient color fill is shaded using a custom shading type which is ignored when reading.
		/// </summary>
		Complex,
	}
}
