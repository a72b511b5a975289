/*
 * Lists the two text colors, Red (0) and Black (1).
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum TextColor
{
	Red,
	Black
}
