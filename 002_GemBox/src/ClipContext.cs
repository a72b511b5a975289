/// <summary>
/// Specifies various ways to position floating objects.
/// </summary>
internal enum ClipContext {

	/// <summary>
	/// Align relative to the character that is currently being laid out.
	/// </summary>
	Character,

	/// <summary>
	/// Align relative to the column that is currently being laid out.
	/// </summary>
	Column,

	/// <summary>
	/// Align relative to the area with the main text in it.
	/// </summary>
	Margin,

	/// <summary>
	/// Align relative to the edges of the physical page, ignoring the margin settings.
	/// </summary>
	Page,

	/// <summary>
	/// A floating object should be aligned relative to the left side of the margin area.
	/// </summary>
	LeftMargin,

	/// <summary>
	/// A floating object should be aligned relative to the right side of the margin area.
	/// </summary>
	RightMargin,

	/// <summary>
	/// A floating object should be aligned relative to the inside margins (the margin
	/// area at the edge closest to the book spine).
	/// </summary>
	InsideMargin,

	/// <summary>
	/// A floating object should be aligned relative to the outside margins (the margin
	/// area at the outside edge of the page).
	/// </summary>
	OutsideMargin
}
