/*
 * Five compound line forms, single to triple, each tied by XEnum to a short token.
 */
#nullable disable

using GemBox.Xml;

enum CompoundLineType : int
{
	[XEnum("sng")]
	Single = 0,

	[XEnum("dbl")]
	Double = 1,

	[XEnum("thickThin")]
	ThickThin = 2,

	[XEnum("thinThick")]
	ThinThick = 3,

	[XEnum("tri")]
	Triple = 4,
}
