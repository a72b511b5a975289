/*
 * Six color notations, each paired through XEnum with a short token such as srgbClr.
 */
#nullable disable

using GemBox.Xml;

enum ColorModel : int
{
	[XEnum("scrgbClr")]
	RgbPercent = 0,

	[XEnum("srgbClr")]
	RgbHex = 1,

	[XEnum("hslClr")]
	Hsl = 2,

	[XEnum("sysClr")]
	System = 3,

	[XEnum("schemeClr")]
	Scheme = 4,

	[XEnum("prstClr")]
	Preset = 5,
}
