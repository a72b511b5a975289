/*
 * Maps shape color modes to their XEnum text; for example, Color is written as "clr". Automatic is
 * zero, maps to "auto" and is the member marked IsFallback.
 */
using GemBox.Xml;

internal enum ShapeIdValue
{
	[XEnum("auto", IsFallback = true)]
	Automatic = 0,
	[XEnum("black")]
	Black = 1,
	[XEnum("blackGray")]
	BlackGray = 2,
	[XEnum("blackWhite")]
	BlackWhite = 3,
	[XEnum("clr")]
	Color = 4,
	[XEnum("gray")]
	Gray = 5,
	[XEnum("grayWhite")]
	GrayWhite = 6,
	[XEnum("hidden")]
	Hidden = 7,
	[XEnum("invGray")]
	InverseGray = 8,
	[XEnum("ltGray")]
	LightGray = 9,
	[XEnum("white")]
	White = 10,
}
