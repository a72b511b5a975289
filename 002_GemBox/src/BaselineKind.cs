/// <summary>
/// Specifies a text flow attribute that determines whether text is laid out horizontally
/// as a sequence of strings of characters or as a sequence of columns that are rotated
/// to the right or to the left.
/// </summary>
internal enum BaselineKind {

	/// <summary>
	/// Text is laid out horizontally.
	/// </summary>
	Horizontal,

	/// <summary>
	/// Text is laid out vertically.
	/// </summary>
	Vertical,

	/// <summary>
	/// Text is laid out vertically in columns that are rotated 90º clockwise.
	/// </summary>
	VerticalRotated
}
