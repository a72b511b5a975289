/*
 * Three uint color-usage codes for DIB data, 0 to 2, with DIB_RGB_COLORS at 0.
 */
#nullable disable

enum DibColorUsage : uint
{
	DIB_RGB_COLORS = 0,
	DIB_PAL_COLORS = 1,
	DIB_PAL_INDICES = 2,
}
