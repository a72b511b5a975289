/*
 * Lists strike-through styles, each mapped by XEnum to its XML token.
 */
using System;
using GemBox.Xml;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum StrikeStyle
{
	[XEnum("noStrike")]
	None,
	[XEnum("sngStrike")]
	Single,
	[XEnum("dblStrike")]
	Double
}
