namespace GemBox.Pdf.Portfolios;

/// <summary>
/// Indicates the initial view mode for the portfolio.
/// </summary>
public enum PdfPortfolioViewType
{
	/// <summary>
	/// A custom view mode that cannot be represented by the other enum values is defined by the underlying PDF document.
	/// </summary>
	[FieldName(null, false)]
	Custom = 0,

	/// <summary>
	/// Details mode, which shows all columns and metadata.
	/// </summary>
	[FieldName("D", false)]
	Details = 1,

	/// <summary>
	/// Tile mode, which shows icons and minimal metadata.
	/// </summary>
	[FieldName("T", false)]
	Tile = 2,

	/// <summary>
	/// Hidden mode where the portfolio cannot be opened by the user.
	/// This mode can be used by conforming readers while performing search or indexing operations in which the user
	/// interface is not needed, or for testing.
	/// </summary>
	[FieldName("H", false)]
	Hidden = 3,

	/// <summary>
	/// Film strip mode, which shows a thumbnail with navigation buttons for each portfolio item.
	/// </summary>
	FilmStrip = 4,

	/// <summary>
	/// Free-form mode, where items may be overlapped and have absolute layout.
	/// </summary>
	FreeForm = 5,

	/// <summary>
	/// Linear mode, which is like a vertical film strip.
	/// </summary>
	Linear = 6,

	/// <summary>
	/// Tree mode, where nested folders are expanded in place.
	/// </summary>
	Tree = 7,
}
