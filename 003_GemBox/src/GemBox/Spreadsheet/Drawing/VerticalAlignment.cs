/*
 * Lists vertical alignment choices, each member tied by XEnum to its short string token.
 */
using GemBox.Xml;

namespace GemBox.Spreadsheet.Drawing
{
	public enum VerticalAlignment
	{
		[XEnum("t")]
		Top,

		[XEnum("ctr")]
		Middle,

		[XEnum("b")]
		Bottom,

		[XEnum("just")]
		Justify,

		[XEnum("dist")]
		Distributed,
	}
}
