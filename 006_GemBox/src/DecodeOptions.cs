/*
 * Selects pixel formats for decoding; Default is zero.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum DecodeOptions
{
	Default = 0,
	/// <summary>
	/// Every member after Default has its own explicit value, so a value cannot be inferred from
	/// the member's position.
	/// </summary>
	BlackWhite = 257,
	Gray2 = 258,
	Gray4 = 260,
	Gray8 = 264,
	Gray16 = 524560,
	Indexed1 = 66049,
	Indexed2 = 66050,
	Indexed4 = 66052,
	Indexed8 = 66056,
	Rgb24 = 1049368,
	Bgra32 = 131872,
	Pbgra32 = 394016,
	Rgb48 = 1573680,
	Rgba64 = 1704768,
	Prgba64 = 1966912,
	Cmyk32 = 1056
}
