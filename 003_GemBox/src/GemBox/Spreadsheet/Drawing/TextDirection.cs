/*
 * Lists the ways text can be oriented in a drawing, each member tied by XEnum to its string token.
 */
using GemBox.Xml;

namespace GemBox.Spreadsheet.Drawing
{
	public enum TextDirection
	{
		[XEnum("horz")]
		Horizontal,

		[XEnum("vert")]
		Rotate90,

		[XEnum("vert270")]
		Rotate270,

		[XEnum("wordArtVert")]
		Stacked,

		[XEnum("wordArtVertRtl")]
		StackedRightToLeft,

		[XEnum("eaVert")]
		Rotate90EastAsian,

		[XEnum("mongolianVert")]
		Rotate90Mongolian,
	}
}
