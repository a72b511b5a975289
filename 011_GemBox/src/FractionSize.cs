/*
 * Three fraction sizes, full, half and quarter, each tied by XEnum to a lowercase token.
 */
#nullable disable

using GemBox.Xml;

enum FractionSize : int
{
	[XEnum("full")]
	Full = 0,

	[XEnum("half")]
	Half = 1,

	[XEnum("quarter")]
	Quarter = 2,
}
