/// <summary>
/// Grapheme break property values numbered 0 to 14, used to decide where text splits into
/// user-perceived characters; Any is the zero default.
/// </summary>
internal enum GraphemeBreakProperty2 : int
{
	Any = 0,
	CarriageReturn = 1,
	LineFeed = 2,
	Control = 3,
	Extend = 4,
	RegionalIndicator = 5,
	Prepend = 6,
	SpacingMark = 7,
	HangulLead = 8,
	HangulVowel = 9,
	HangulTail = 10,
	HangulLeadVowel = 11,
	HangulLeadVowelTail = 12,
	ExtendedPictographic = 13,
	ZeroWidthJoiner = 14,
}
