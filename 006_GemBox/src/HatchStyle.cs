/*
 * Lists the hatch patterns in order, from horizontal (0) to diagonal cross (5).
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum HatchStyle
{
	HS_HORIZONTAL,
	HS_VERTICAL,
	HS_FDIAGONAL,
	HS_BDIAGONAL,
	HS_CROSS,
	HS_DIAGCROSS
}
