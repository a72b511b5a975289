/// <summary>
/// Text layout flags with power-of-two values, so they can be combined by bitwise OR.
/// </summary>
internal enum TextLayoutFlags : int
{
	LAYOUT_RTL = 1,
	LAYOUT_BTT = 2,
	LAYOUT_VBH = 4,
	LAYOUT_BITMAPORIENTATIONPRESERVED = 8,
}
