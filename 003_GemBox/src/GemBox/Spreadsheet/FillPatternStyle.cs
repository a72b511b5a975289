namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies the pattern fill applied on a cell.
	/// </summary>
	public enum FillPatternStyle
	{
		/// <summary>
		/// No fill pattern.
		/// </summary>
		None = 0,

		/// <summary>
		/// Solid fill pattern.
		/// </summary>
		Solid = 1,

		/// <summary>
		/// Fill pattern with 6% gray color.
		/// </summary>
		Gray6 = 18,

		/// <summary>
		/// Fill pattern with 12% gray color.
		/// </summary>
		Gray12 = 17,

		/// <summary>
		/// Fill pattern with 25% gray color.
		/// </summary>
		Gray25 = 4,

		/// <summary>
		/// Fill pattern with 50% gray color.
		/// </summary>
		Gray50 = 2,

		/// <summary>
		/// Fill pattern with 75% gray color.
		/// </summary>
		Gray75 = 3,

		/// <summary>
		/// Horizontal stripe fill pattern.
		/// </summary>
		HorizontalStripe = 5,

		/// <summary>
		/// Vertical stripe fill pattern.
		/// </summary>
		VerticalStripe = 6,

		/// <summary>
		/// Diagonal stripe fill pattern.
		/// </summary>
		DiagonalStripe = 8,

		/// <summary>
		/// Reverse diagonal stripe fill pattern.
		/// </summary>
		ReverseDiagonalStripe = 7,

		/// <summary>
		/// Diagonal crosshatch fill pattern.
		/// </summary>
		DiagonalCrosshatch = 9,

		/// <summary>
		/// Thick diagonal crosshatch fill pattern.
		/// </summary>
		ThickDiagonalCrosshatch = 10,

		/// <summary>
		/// Thin horizontal stripe fill pattern.
		/// </summary>
		ThinHorizontalStripe = 11,

		/// <summary>
		/// Thin vertical stripe fill pattern.
		/// </summary>
		ThinVerticalStripe = 12,

		/// <summary>
		/// Thin diagonal stripe fill pattern.
		/// </summary>
		ThinDiagonalStripe = 14,

		/// <summary>
		/// Thin reverse diagonal stripe fill pattern.
		/// </summary>
		ThinReverseDiagonalStripe = 13,

		/// <summary>
		/// Thin horizontal crosshatch fill pattern.
		/// </summary>
		ThinHorizontalCrosshatch = 15,

		/// <summary>
		/// Thin diagonal crosshatch fill pattern.
		/// </summary>
		ThinDiagonalCrosshatch = 16
	}
}
