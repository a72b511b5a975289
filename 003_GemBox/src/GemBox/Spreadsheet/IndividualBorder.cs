namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Specifies one edge of a rectangular border around the cell.
	/// </summary>
	public enum IndividualBorder
	{
		/// <summary>Specifies a top border.</summary>
		Top,

		/// <summary>Specifies a bottom border.</summary>
		Bottom,

		/// <summary>Specifies a left border.</summary>
		Left,

		/// <summary>Specifies a right border.</summary>
		Right,

		/// <summary>Specifies a diagonal border going from lower left corner to upper right corner.</summary>
		DiagonalUp,

		/// <summary>Specifies a diagonal border going from upper left corner to lower right corner.</summary>
		DiagonalDown
	}
}
