namespace GemBox.Pdf.Portfolios;

/// <summary>
/// Indicates user interface navigation direction for the portfolio.
/// </summary>
public enum PdfPortfolioSplitDirection
{
	/// <summary>
	/// The split direction is unknown.
	/// </summary>
	[FieldName(null, false)]
	Unknown = 0,

	/// <summary>
	/// Specifies a horizontal orientation.
	/// </summary>
	[FieldName("H", false)]
	Horizontal = 1,

	/// <summary>
	/// Specifies a vertical orientation.
	/// </summary>
	[FieldName("V", false)]
	Vertical = 2,

	/// <summary>
	/// Specifies no split.
	/// </summary>
	[FieldName("N", false)]
	None = 3
}
