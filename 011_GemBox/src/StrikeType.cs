/*
 * Three strike-through kinds, none, single and double, each tied by XEnum to a token.
 */
#nullable disable

using GemBox.Xml;

enum StrikeType : int
{
	[XEnum("noStrike")]
	None = 0,

	[XEnum("sngStrike")]
	Single = 1,

	[XEnum("dblStrike")]
	Double = 2,
}
