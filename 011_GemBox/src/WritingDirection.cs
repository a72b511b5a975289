/// <summary>
/// Represents the possible combinations of ink drying direction and glyph orientation.
/// </summary>
internal enum WritingDirection
{
	/// <summary>
	/// From 2 upward each value is a single bit, while 0 and 1 are plain values.
	/// </summary>
	HorizontalTopBottom = 0,
	HorizontalBottomTop = 1,
	VerticalLeftRight = 2,
	VerticalRightLeft = 4,
	VerticalMixedLeftRight = 8,
	VerticalMixedRightLeft = 16
}
