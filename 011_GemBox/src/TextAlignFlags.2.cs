/*
 * Flags for text alignment; TA_CENTER includes the TA_RIGHT bit, and TA_BASELINE includes the
 * TA_BOTTOM bit.
 */
using System;

[Flags]
internal enum TextAlignFlags
{
	TA_LEFT = 0,
	TA_UPDATECP = 1,
	TA_RIGHT = 2,
	TA_CENTER = 6,
	TA_BOTTOM = 8,
	TA_BASELINE = 24,
	TA_RTLREADING = 256,
}
