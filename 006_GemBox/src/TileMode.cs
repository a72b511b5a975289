/*
 * Chooses how a fill extends past its bounds: pad, reflect or repeat.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum TileMode
{
	Pad,
	Reflect,
	Repeat
}
