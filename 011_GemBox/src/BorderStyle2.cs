/*
 * Lists fifteen border line styles; Empty (0) and None (1) are separate values, so a
 * default-initialized value reads as Empty, not None.
 */
#nullable disable

enum BorderStyle2 : int
{
	Empty = 0,

	None = 1,

	Single = 2,

	Dot = 3,

	DashSmallGap = 4,

	DashLargeGap = 5,

	DashDot = 6,

	DashDotDot = 7,

	Double = 8,

	ThinThickSmallGap = 9,

	ThickThinSmallGap = 10,

	ThinThickMediumGap = 11,

	ThickThinMediumGap = 12,

	ThinThickLargeGap = 13,

	ThickThinLargeGap = 14,
}
