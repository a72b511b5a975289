/*
 * Lists text flow directions, from left-to-right to the East Asian vertical variants.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum TextDirection4
{
	LeftToRight,
	TopToBottom,
	BottomToTop,
	TopToBottomEastAsian,
	TopToBottomEastAsianLeft
}
