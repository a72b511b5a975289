/*
 * Maps line-end arrow styles to their XEnum text, with NoArrow as zero; note that Arrow maps to
 * "triangle" and OpenArrow to "arrow".
 */
using GemBox.Xml;

internal enum ArrowType
{
	[XEnum("none")]
	NoArrow = 0,
	[XEnum("triangle")]
	Arrow = 1,
	[XEnum("arrow")]
	OpenArrow = 2,
	[XEnum("stealth")]
	StealthArrow = 3,
	[XEnum("diamond")]
	DiamondArrow = 4,
	[XEnum("oval")]
	OvalArrow = 5,
}
