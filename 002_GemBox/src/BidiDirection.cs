/// <summary>
/// Specifies the direction in which text is read: from left-to-right or from right-to-left.
/// </summary>
internal enum BidiDirection {

	/// <summary>
	/// Specifies that text is read from left to right.
	/// </summary>
	LeftToRight,

	/// <summary>
	/// Specifies that text is read from right to left.
	/// </summary>
	RightToLeft
}
